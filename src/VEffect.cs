/*
 * A pooled visual effect that plays its animators, particle system and sound, can follow a unit,
 * and then returns to the pool or hides. CreateAtPos and CreateAtUnit take an instance from the
 * battle pool, scale it against design_size, place or bind it, and play it now or after a delay.
 * Play starts everything through DoPlay. For a non-looping effect it calls End at once, and End
 * starts proc_Remove. That coroutine waits time seconds, spawns vfx_next if one is named, then
 * deactivates or releases the object. LateUpdate keeps a bound effect on its unit every frame
 * until Release clears the binding.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VEffect : PoolItem
{
    [Header("'死亡'后等这个时间后消亡")]
    public float time = 5;

    [Header("循环型")]
    public bool loop_play = false;

    [Header("Play时的特效")]
    public string sfx;
    public float sfx_delay;

    [Header("消亡时不回收而仅隐藏(美术不用管这个)")]
    [HideInInspector]
    public bool constant_use;

    [Header("屏幕震动")]
    public bool use_cam_shake;

    public float cam_shake_force = 1f;
    public float cam_shake_time = 0.1f;

    [Header("单位相关")]
    public VFX_UNIT_BIND_POS unit_bind_pos;
    public VFX_UNIT_BIND_SCALE unit_bind_scale;
    public float unit_bind_scale_constant = 1f; // SCALE_WITH_BOX* 与 SCALE_TO_FIT_BOX 这里会有一个缩放的比例系数

    [Header("设计尺寸(半径)")]
    public float design_size = 2; // 设计尺寸(半径)

    [Header("NextVFX")]
    public string vfx_next;

    public bool from_pool = true;

    //=========================================
    STG_Unit bind_target;

    public Animation ani_old;
    public Animator ani;
    public ParticleSystem ps;

    /// <summary>
    /// Returns null when the pool yields nothing for the name.
    /// </summary>
    public static VEffect CreateAtPos(string vfx, UnityEngine.Vector2 pos, float? aoe_size = null, bool auto_play = true, float delay = 0)
    {
        var vfx_obj = (VEffect)STG.self.pool.GetPoolItem(vfx);
        if (vfx_obj == null) return null;

        vfx_obj.transform.position = pos;
        if (vfx_obj.design_size > 0 && aoe_size.HasValue)
        {
            // Scale is the requested size over design_size. For example, aoe_size 5 with
            // design_size 2 gives 2.5. Otherwise the scale is reset to one so a reused instance
            // does not keep an earlier scale.
            vfx_obj.transform.localScale = Vector3.one * aoe_size.Value / vfx_obj.design_size;
        }
        else
        {
            vfx_obj.transform.localScale = Vector3.one;
        }

        if (auto_play)
        {
            // A delay of exactly zero plays synchronously; any other value waits in a coroutine.
            if (delay == 0)
            {
                vfx_obj.Play();
            }
            else
            {
                vfx_obj.Play(delay);
            }
        }

        return vfx_obj;
    }

    public static VEffect CreateAtUnit(string vfx, STG_Unit unit, bool auto_play = true, float delay = 0, float aoe_size = -1)
    {
        var vfx_obj = (VEffect)STG.self.pool.GetPoolItem(vfx);
        if (vfx_obj == null) return null;

        if (vfx_obj.design_size > 0)
        {
            // A size of -1 means design_size, which gives a scale of one. BindToUnit below may
            // still overwrite the scale when a box scale mode is set.
            vfx_obj.AdjustSize(aoe_size == -1 ? vfx_obj.design_size : aoe_size);
        }

        vfx_obj.BindToUnit(unit);

        if (auto_play)
        {
            if (delay == 0)
            {
                vfx_obj.Play();
            }
            else
            {
                vfx_obj.Play(delay);
            }
        }

        return vfx_obj;
    }

    public void Play(float delay)
    {
        StartCoroutine(proc_PlayDelay(delay));
    }

    /// <summary>
    /// Release stops this coroutine, so an effect released during the wait never plays.
    /// </summary>
    IEnumerator proc_PlayDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        Play();
    }

    public void Play()
    {
        DoPlay();

        if (!loop_play)
        {
            End();
        }
    }

    /// <summary>
    /// The position is set here as well as in LateUpdate, so the effect is in place on the frame it
    /// is created. For example, SCALE_WITH_BOX_X with box width 2, model_scale 1.5 and constant 1
    /// gives a uniform scale of 3. SCALE_TO_FIT_BOX scales x and y by the box, and z becomes
    /// model_scale times constant.
    /// </summary>
    public void BindToUnit(STG_Unit _bind_target)
    {
        bind_target = _bind_target;

        if (unit_bind_pos == VFX_UNIT_BIND_POS.FOOT)
        {
            transform.position = bind_target.transform.position;
        }
        else if (unit_bind_pos == VFX_UNIT_BIND_POS.CENTER)
        {
            transform.position = bind_target.GetBodyCenter();
        }
        else if (unit_bind_pos == VFX_UNIT_BIND_POS.HEAD)
        {
            transform.position = bind_target.GetBodyHead();
        }

        if (unit_bind_scale == VFX_UNIT_BIND_SCALE.SCALE_WITH_BOX_X)
        {
            transform.localScale = Vector3.one * bind_target.ani.res.size.x * bind_target.sd.model_scale * unit_bind_scale_constant;
        }
        else if (unit_bind_scale == VFX_UNIT_BIND_SCALE.SCALE_WITH_BOX_Y)
        {
            transform.localScale = Vector3.one * bind_target.ani.res.size.y * bind_target.sd.model_scale * unit_bind_scale_constant;
        }
        else if (unit_bind_scale == VFX_UNIT_BIND_SCALE.SCALE_TO_FIT_BOX)
        {
            transform.localScale = new Vector3(bind_target.ani.res.size.x, bind_target.ani.res.size.y, 1) * bind_target.sd.model_scale * unit_bind_scale_constant;
        }
    }

    public void AdjustSize(float new_size)
    {
        transform.localScale = Vector3.one * new_size / design_size;
    }

    /// <summary>
    /// LateUpdate runs after every Update, so the effect follows the unit's position for the
    /// current frame.
    /// </summary>
    void LateUpdate()
    {
        if (bind_target != null)
        {
            if (unit_bind_pos == VFX_UNIT_BIND_POS.FOOT)
            {
                transform.position = bind_target.transform.position;
            }
            else if (unit_bind_pos == VFX_UNIT_BIND_POS.CENTER)
            {
                transform.position = bind_target.GetBodyCenter();
            }
            else if (unit_bind_pos == VFX_UNIT_BIND_POS.HEAD)
            {
                transform.position = bind_target.GetBodyHead();
            }

            var trans = transform.position;
            // Keeps the effect at a z just below the unit's, so the two never share the same
            // depth.
            trans.z = bind_target.transform.position.z - 0.001f;
            transform.position = trans;
        }
    }

    public void End()
    {
        // Unity's overloaded equality makes this true for a destroyed object, so End on a
        // destroyed effect does nothing.
        if (this == null) return;

        //黑科技
        if (ani != null)
        {
            ani.SetTrigger("Stop");
        }

        //WARN 协程中立即回收可能导致协程出现问题 这里需要sc
        if (gameObject && gameObject.activeSelf)
        {
            StartCoroutine(proc_Remove());
        }
    }

    IEnumerator proc_Remove()
    {
        if (time > 0)
        {
            // 有的时候 这里补一帧 哎
            yield return null;

            if (ps != null)
            {
                if (ps.main.loop)
                {
                    // StopEmitting halts new particles but lets live ones finish during the wait.
                    // The full Stop below then clears the system.
                    ps.Stop(true, ParticleSystemStopBehavior.StopEmitting);
                }
            }

            yield return new WaitForSeconds(time);

            if (ps != null)
            {
                ps.Stop();
            }

            // An empty vfx_next means no follow-up effect. In battle the follow-up comes from the
            // pool. Without a battle it is instantiated from Resources under the same parent and
            // at the same local position.
            if (vfx_next != "")
            {
                if (STG.self != null)
                {
                    var vFX = (VEffect)STG.self.pool.GetPoolItem(vfx_next);
                    vFX.transform.position = transform.position;
                    vFX.Play();
                }
                else
                {
                    var vFX = Instantiate((GameObject)Resources.Load(vfx_next), transform.parent).GetComponent<VEffect>();
                    vFX.transform.localPosition = transform.localPosition;
                    vFX.Play();
                }
            }

            if (constant_use)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Release();
            }
        }
        else
        {
            if (constant_use)
            {
                gameObject.SetActive(false);
            }
            else
            {
                Release();
            }
        }
    }

    /// <summary>
    /// Component lookups run on the first play and are then cached. The true argument includes
    /// inactive children.
    /// </summary>
    void DoPlay()
    {
        if (ani_old == null)
        {
            ani_old = GetComponentInChildren<Animation>(true);
        }

        if (ani == null)
        {
            ani = GetComponentInChildren<Animator>(true);
        }

        if (ps == null)
        {
            ps = GetComponentInChildren<ParticleSystem>(true);
        }

        gameObject.SetActive(true);

        if (ani)
        {
            // Rebind resets the animator's state before the Play trigger, so a reused instance
            // starts its animation from the beginning.
            ani.Rebind();
            ani.SetTrigger("Play");
        }

        if (ani_old)
        {
            ani_old.Play();
        }

        if (ps)
        {
            ps.Play();
        }

        if (use_cam_shake)
        {
            STG.self?.ShakeScreen(transform.position, cam_shake_force, cam_shake_time);
        }

        // A delayed sound reads the position when it fires, so it plays where a bound effect has
        // moved to.
        if (sfx != "")
        {
            if (sfx_delay == 0)
            {
                SFX.self.PlayAt(sfx, transform.position);
            }
            else
            {
                StartCoroutine(proc_SFX());
            }
        }
    }

    IEnumerator proc_SFX()
    {
        yield return new WaitForSeconds(sfx_delay);
        SFX.self.PlayAt(sfx, transform.position);
    }


    public override void ReInit()
    {
        // A pooled instance is reactivated each time it is reused.
        base.ReInit();
        gameObject.SetActive(true);
    }


    public override void Release()
    {
        base.Release();
        // Clearing the target stops LateUpdate from following the unit. StopAllCoroutines cancels
        // a pending delayed play, sound or removal.
        bind_target = null;
        StopAllCoroutines();

        gameObject.SetActive(false);
    }
}

/*
 * Drives status effects and their visuals. Effect holds the state of one application (layer count,
 * remaining time, list of stat mods), and its OnUpdate advances it only while the game state is
 * START. UnitEffect ties an effect to a target and a source unit. Once the target has an ani, it
 * builds an EffectRender, passes shadow changes on to it, and ends it in OnEnd. The two
 * EffectRender subclasses draw either a line between source and target with optional endpoint vfx,
 * or a single vfx on the target. CmdEffect and EqSystemEffect attach an EqCmd to an effect, and
 * CmdEffect's lifecycle hooks do nothing by default.
 */
using System.Collections.Generic;
using System.Linq;

public class EffectRender_UnitLink : EffectRender
{
    public string line_res;
    public float parabola_value;
    [UnityEngine.HideInInspector]
    public STG_Unit target;
    [UnityEngine.HideInInspector]
    public STG_Unit source;

    public Line_RES res;

    protected VEffect veffect_start;
    protected VEffect veffect_end;

    /// <summary>
    /// Takes a pooled line resource by the line_res key and copies target and source from the
    /// owning UnitEffect, so effect must already be a UnitEffect when Init runs.
    /// </summary>
    public override void Init()
    {
        base.Init();
        res = (Line_RES)STG.self.pool.GetPoolItem(line_res);
        target = ((UnitEffect)effect).target;
        source = ((UnitEffect)effect).source;

    }

    /// <summary>
    /// Runs every frame: ends the render as soon as either unit is missing or dead, otherwise keeps
    /// the endpoint vfx on the units' body centres and redraws the line.
    /// </summary>
    void Update()
    {
        if(target == null || source == null)
        {
            End();
            return;
        }


        if ((target ? target.dead : false) || (source ? source.dead : false))
        {
            End();
            return;
        }
        if (!string.IsNullOrEmpty(res.vfx_start))
        {
            // Each endpoint vfx is created once and afterwards only moved, so it follows the unit
            // without being rebuilt every frame.
            if (veffect_start == null)
            {
                veffect_start = VEffect.CreateAtUnit(res.vfx_start, source, true);
            }
            veffect_start.transform.position = source.GetBodyCenter();
        }

        if (!string.IsNullOrEmpty(res.vfx_end))
        {
            if (veffect_end == null)
            {
                veffect_end = VEffect.CreateAtUnit(res.vfx_end, target, true);
            }
            veffect_end.transform.position = target.GetBodyCenter();
        }
        RenderLine();
    }


    /// <summary>
    /// With parabola_value 0 draws a straight two-point line. Otherwise it samples about ten points
    /// per unit of distance, lerping from source to target and lifting each point's y by p·t·(1−t),
    /// which is zero at both ends and p/4 at the middle. Example: p 2 and distance 1.5 give times
    /// 15, 16 positions, and a midpoint raised by 0.5.
    /// </summary>
    public void RenderLine()
    {
        // Fallbacks keep the line drawable when a unit is missing: from the origin, or to one unit
        // along x.
        UnityEngine.Vector3 sp = UnityEngine.Vector3.zero;
        UnityEngine.Vector3 tp = UnityEngine.Vector3.right;
        if (source != null)
        {
            sp = source.GetBodyCenter();
        }
        if (target != null)
        {
            tp = target.GetBodyCenter();
        }
        var lr = res.lr;
        if (parabola_value == 0)
        {
            UnityEngine.Vector3[] arr = { sp, tp };
            lr.positionCount = 2;
            lr.SetPositions(arr);
        }
        else
        {
            UnityEngine.Vector3 sp_ = sp;
            UnityEngine.Vector3 tp_ = tp;
            // Max keeps at least one segment: a distance of 0.05 gives (int)0.5 = 0, which is
            // raised to 1, so two points.
            int times = UnityEngine.Mathf.Max(1, (int)(UnityEngine.Vector3.Distance(sp, tp) * 10f));

            lr.positionCount = times + 1;

            for (int i = 0; i < times + 1; i++)
            {
                float value_ = (float)(((float)i) / ((float)times));
                UnityEngine.Vector3 temp_vec = UnityEngine.Vector3.Lerp(sp_, tp_, value_);
                temp_vec.y = temp_vec.y + -parabola_value * value_ * value_ + parabola_value * value_;
                lr.SetPosition(i, temp_vec);
            }
        }

    }
    /// <summary>
    /// Returns the pooled line, ends whichever endpoint vfx were created, then destroys this
    /// render's GameObject; the null-conditionals cover ending before Init or before any vfx
    /// exists.
    /// </summary>
    public override void End()
    {
        base.End();
        res?.Release();
        veffect_start?.End();
        veffect_end?.End();
        StopAllCoroutines();
        Destroy(gameObject);
    }
}

public class EffectRender_UnitVEffect : EffectRender
{
    public string vfx;
    public float size = -1f;

    public VEffect res;
    bool last_inshadow = true;

    public override void Init()
    {
        base.Init();
        res = VEffect.CreateAtUnit(vfx,((UnitEffect)effect).target,true,0f,size);
    }

    public override void End()
    {
        base.End();
        res?.End();
        Destroy(gameObject);
    }

    /// <summary>
    /// Hides the vfx while in shadow and replays it only on the change from shadowed to visible;
    /// last_inshadow starts true, so the first visible call also plays it.
    /// </summary>
    public override void UpdateInShadow(bool in_shadow)
    {
        base.UpdateInShadow(in_shadow);
        res.gameObject.SetActive(!in_shadow);

        if(last_inshadow != in_shadow)
        {
            if (!in_shadow)
            {
                res.Play();
            }
        }
        last_inshadow = in_shadow;
    }
}

/// <summary>
/// Base of all effects: the state of one application plus overridable lifecycle hooks. Subclasses
/// add SuperMods to mods through CreateMod so ClearMODS can undo them when the effect ends or
/// rebuild them on a layer change.
/// </summary>
public class Effect:CoroutineObject
{
    /// <summary>
    /// 不会改变的参数都放在 SD_Effect
    /// </summary>
    public SD_Effect sd;
    /// <summary>
    /// 当时间效果结束后 , 可以将layer +1 , 从而 effect 继续  , 而 add_stack_pass 的话 可以将 sp_num+1 , timelayer 刷新 , 但layer不变
    /// ADD_LAYER
    /// TIME_LAYER
    /// 
    /// </summary>
    public int layer;
    public float time_left;
    public EffectHost host;


    /// <summary>
    /// 当 sd 的 LIMIT_TIME_TYPE 的 value == 4 ,sp_num才有意义 , 是该次施放的序数。
    /// </summary>
    public int? sp_num;


    public bool tobedel = false;



    public virtual void LoadSD(SD_Effect sd_)
    {
        sd = sd_;
    }

    public virtual void OnStart()
    {

    }


    #region 逻辑上 , 在runtime中需要更新的内容
    /// <summary>
    /// Advances the effect only while the game state is START, and uses the game's delta time
    /// rather than Unity's.
    /// </summary>
    public virtual void OnUpdate()
    {
        if(STG.self.game_state == GameState.START)
        {
            Update(STG.game_delta_time);
        }
    }

    public virtual void OnLayerChange()
    {

    }

    /// <summary>
    /// Detaches each mod from its cv when it has one, then empties the list; callers that rescale
    /// by layer run this before adding fresh mods so old and new values do not stack.
    /// </summary>
    protected void ClearMODS()
    {
        foreach (var item in mods)
        {
            if(item.cv != null)
            {
                item.cv.RemoveMod(item);
            }
        }
        mods.Clear();
    }

    public virtual void OnEnd()
    {
        ClearMODS();
    }

    public virtual void Refresh()
    {

    }


    public virtual void UpdateInShadow(bool in_shadow)
    {

    }



    public List<SuperMod> mods = new List<SuperMod>();
    #endregion
}


public class UnitEffect : Effect
{
    /// <summary>
    /// 针对的单位
    /// </summary>
    public STG_Unit target;
    /// <summary>
    /// 给出这个效果的单位
    /// </summary>
    public STG_Unit source;
    /// <summary>
    /// 生成他的cmd
    /// </summary>
    public EqCmd link_cmd;

    public EffectRender er;

    protected bool need_vef = false;

    /// <summary>
    /// Only records that a render is wanted when sd has a unit_vfx; the render itself is built
    /// later in OnUpdate.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        need_vef = false;
        if(sd.unit_vfx != null)
        {
            need_vef = true;
        }
    }

    /// <summary>
    /// Builds the render lazily, once while er stays set, and waits until the target has an ani;
    /// until then every update tries again.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if(er == null)
        {
            if (need_vef)
            {
                if(target.ani != null)
                {
                    er = sd.CreateUnitEffect(this);
                    er.Init();
                }

            }
        }

    }
    /// <summary>
    /// Ends and drops the render after the base clears mods.
    /// </summary>
    public override void OnEnd()
    {
        base.OnEnd();
        if (er)
        {
            er.End();
            er = null;
        }
    }

    public override void UpdateInShadow(bool in_shadow)
    {
        base.UpdateInShadow(in_shadow);
        if (er)
        {
            er.UpdateInShadow(in_shadow);
        }
    }
}

/// <summary>
/// 单位身上的中断效果
/// </summary>
public class Effect_UNIT_Hurt_Interrupt : UnitEffect
{
    /// <summary>
    /// Subscribed here and removed in OnEnd; the two must stay paired or the handler keeps firing
    /// after the effect ends.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_HURT_BEFORE += OnHurt;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.EVENT_HURT_BEFORE -= OnHurt;
    }

    /// <summary>
    /// Interrupts the target's AI on every incoming hit unless its reloader reports back swing; the
    /// damage arguments are left unchanged.
    /// </summary>
    void OnHurt(ref STG_Unit u0, ref STG_Unit u1, ref float fvalue)
    {
        if (!target.unit_ai.reloader.IsDuringBackSwing())
        {
            target.unit_ai.Interupt();
        }
    }
}

/// <summary>
/// 即将变成别的单位
/// </summary>
public class Effect_UNIT_Transform : UnitEffect
{
    float timer;
    string unit;
    bool activated;
    /// <summary>
    /// Marks the effect for removal when the source dies, and adds MUL mods of -0.25 to attack
    /// speed and -0.5 to move speed, which OnEnd clears.
    /// </summary>
    public override void OnStart()
    {
        base.OnStart();
        unit = sd.main.GetAsString("unit", "");
        source.EVENT_Die += (u) =>
        {
            tobedel = true;
        };

        target.unit_data.atk_speed_mul.CreateMod(ModAction.MUL, -0.25f, mods);
        target.unit_data.move_speed.CreateMod(ModAction.MUL, -0.5f, mods);
    }

    /// <summary>
    /// Counts ten seconds of game time and shows progress as timer/10 on the TRANSFORM bar (5 s
    /// shows 0.5). Past ten seconds it kills the target, spawns the unit named by the unit key at
    /// the target's position on the source's fraction, and sets activated so this happens once.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        if (activated)
        {
            return;
        }

        target.hpbar.SetBar("TRANSFORM", timer / 10f);
        timer += STG.game_delta_time;

        if (timer > 10f)
        {
            tobedel = true;
            target.Die(true);
            STG.self.CreateUnitFromSD(unit, target.transform.position, source.fraction);
            activated = true;
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        target.hpbar.RemoveBar("TRANSFORM");
    }
}

/// <summary>
/// 对于多人联网情况 , unit effect 要链接两个单位 , 但可能这两个单位 , 其中一个不是本地的
/// 这种情况下 , 就需要有本地控制的 cmd effect
/// </summary>
public class RemoteUnitEffect : UnitEffect
{
    public CmdEffect parent_effect;
}

/// <summary>
/// effect 需要给eq_cmd
/// </summary>
public class CmdEffect : Effect
{
    /// <summary>
    /// effect 受哪个cmd影响
    /// </summary>
    public EqCmd cmd;

    public virtual void LevelStart()
    {

    }

    public virtual void Activate()
    {

    }

    public virtual void Deactivate()
    {

    }

    public virtual void LevelEnd()
    {

    }

    /// <summary>
    /// The default hooks allow use and report the tech as present; subclasses override them to
    /// restrict.
    /// </summary>
    public virtual bool CanUse()
    {
        return true;
    }

    public virtual bool HasTech()
    {
        return true;
    }

}
public class EqSystemEffect : Effect
{
    public EqCmd eq;

}

/*
 * A collectable drop, snapped onto the navmesh, that gives the player a command when a player unit
 * comes near. SetUp, usually called through GenPickable, fixes the content, either rolled from
 * weighted tables or passed in, then positions and renders the drop. Update polls for nearby units
 * every 0.3 game seconds and counts down the lifetime, flashing in the last 15 seconds. PickUp
 * either uses the command at once or adds it to the item bar; if the bar is full, the drop stays
 * in place and tries again.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.AI;
using static Pickable;


public class Pickable : MonoBehaviour
{
    public float time_exist = 150;   // lives of this icon 

	public float num_mul = 1;  // for data belongs to number, like charg_el 

    public SpriteRenderer sr;
    public SpriteRenderer ring;
    public MulSp msp;     
	public MulSp ring_msp;
    public MulColor mc;
    float timer = 0;
    float time_check_interval = 0.3f;

    bool is_hinted_full = false; // 这个拾取会不会因为物品栏满了而导致无法拾取

    /// <summary>
    /// Reusable overlap buffer, so at most 10 colliders are examined per check.
    /// </summary>
    Collider2D[] cols = new Collider2D[10];

    
    /// <summary>
    /// Set once a pickup succeeds; it stops both polling and the expiry countdown.
    /// </summary>
    bool picked = false;

    bool flashing = false;

    public SD_Cmd pick_content;   // 放格子的话 instant 就没意义了



    bool big = false;
    bool instant = false;

    int target_lm = 0;

    /// <summary>
    /// Built on the first pickup attempt and kept, so retries after a full inventory reuse the same
    /// command.
    /// </summary>
    EqCmd temp_cmd = null;
    public void SetUp(Vector3 pos, SD_Cmd sd, bool is_instant, bool big)
    {
        this.big = big;
        instant = is_instant;
        pick_content = sd;

        transform.position = pos;

        AdjustPos();

        Render();

        SingletonCMN<SFX>.self.Play(SFX.lib.ac_box_open, SoundChannel.UI, true);
    }

    public void SetUp(Vector3 pos, bool _big = false, PickableType type = PickableType.BOTH)
    {


        this.big = _big;
        // Half of random drops are instant-use; big chooses the LV2 tables over the LV1 ones.
        instant = UnityEngine.Random.Range(0f, 1f) < 0.5f;
        SD_Common sd_cmn;



        if (big)
        {
            if (instant)
            {
                sd_cmn = (SD_Common)SDBase<SD_Common>.dic["ITEM_INSTANT_LV2"];
            }
            else
            {
                sd_cmn = (SD_Common)SDBase<SD_Common>.dic["ITEM_COMMON_LV2"];
            }
        }
        else
        {
            if (instant)
            {
                sd_cmn = (SD_Common)SDBase<SD_Common>.dic["ITEM_INSTANT_LV1"];
            }
            else
            {
                sd_cmn = (SD_Common)SDBase<SD_Common>.dic["ITEM_COMMON_LV1"];
            }
        }


        // Weighted roll over the table's group; if the rolled command id is unknown, setup stops
        // without positioning or rendering.
        var sd = sd_cmn.GenGroupRandomWeighted();
        if (!SDBase<SD_Cmd>.Has(sd.value_cmd))
            return;

        pick_content = SDBase<SD_Cmd>.dic[sd.value_cmd];

        transform.position = pos;

        AdjustPos();

        Render();

        SingletonCMN<SFX>.self.Play(SFX.lib.ac_box_open, SoundChannel.UI, true);
     
    }

    public void Render()
    {
        sr.sprite = pick_content.GetIconSp();
        target_lm = LayerMask.GetMask("PLAYER");



        // Instant drops use body sprite 2 and ring sprite 1; others use body sprite 1 when big,
        // else 0, with ring sprite 0.
        if (instant)
        {
            msp.setSprite(2, true);
            ring_msp.setSprite(1, true);
            mc.setColor(0);
        }
        else
        {
            msp.setSprite(big ? 1 : 0, true);
            mc.setColor(big ? 1 : 0);
            ring_msp.setSprite(0, true);
        }

        // Clears earlier tweens on the ring renderer, then starts a looping pulse that grows to
        // 1.5x while fading out every half second.
        ring.DOKill();
        ring.transform.DOScale(1.5f, 0.5f).SetLoops(-1, LoopType.Restart);
        ring.DOFade(0, 0.5f).SetLoops(-1, LoopType.Restart);
    }


    private void Update()
    {
        if (picked)
            return;

        timer += STG.game_delta_time;
        if (timer > time_check_interval)
        {
            // Subtracting keeps the leftover time, so checks stay on a steady 0.3-second rhythm.
            timer -= time_check_interval;
            Check();
        }

        // A time_exist of -1 means the pickable never expires.
        if (time_exist != -1)
        {
            time_exist -= STG.game_delta_time;

            if (time_exist <= 0)
            {
                Destroy(gameObject);
            }

            // Flashing starts only once, fading the root renderer out and back every 0.15 seconds.
            if(time_exist < 15 && !flashing)
            {
                flashing = true;
                GetComponent<SpriteRenderer>().DOFade(0, 0.15f).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    private void Check()
    {
        var count = Physics2D.OverlapCircleNonAlloc(transform.position, 1f, cols, target_lm); // can be control unit
        for(int i = 0; i < count; i++)
        {
            var tu = cols[i].GetComponent<STG_Unit>();
            if(tu) // check STG_Unit
            {
                // Only stationed units or units in the current command group can collect the drop.
                if(tu.stationed || STG.self.command.units.Contains(tu))
                {
                    PickUp();
                    break;
                }
				
            }
			
        }
    }


    void PickUp()
    {
        if(temp_cmd == null)
        {
			temp_cmd = EqCmd.CreateFromEqSD(pick_content, CmdPurpose.NONE); 
			if(temp_cmd.use_use_times)
			{
				// Use counts scale by num_mul, e.g. 3 uses with num_mul 2 become 6; because the
				// command is cached, this runs only once.
				temp_cmd.use_times_manager.uses_left *= num_mul;
			}
		}

        



		if (instant)
        {
			temp_cmd.purpose = CmdPurpose.ITEM_INSTANT;
            STG.self.InstantUseCmd(temp_cmd, transform.position);
            
        }
        else
        {

            if (STG.self.AddCmdByCategory(temp_cmd, CMD_CATEGORY.ITEM))
            {
                SingletonCMN<TAManager>.self.ItemEvent(TAManager.ITEM_GET_ACTION.PICk_UP, temp_cmd);
                temp_cmd.is_show = false;
				temp_cmd.purpose = CmdPurpose.ITEM_COMMON;
				// The item stays hidden in the UI until the flying icon lands, and the UI is then
				// marked for redraw.
				STG.self.ui.fly_icon.DoFlyIcon(new Item(temp_cmd.sd) , transform.position, () =>
                {
                    temp_cmd.is_show = true;
                    STG.self.ui.dirty = true;
                });
            
                if(temp_cmd.sd.type == CmdBaseType.SW)
                {
                    (temp_cmd as EqCmd_SW).SwitchOn();
                }
            }
            else
            {
                // The red pulse and error sound play once per pickable; later failed attempts
                // return silently.
                if (!is_hinted_full)
                {
                    is_hinted_full = true;
                    msp.sr.DOColor(Color.red, 0.2f).SetLoops(4, LoopType.Yoyo);
                    SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click_error, SoundChannel.UI, true);
                }
                // Returning before picked is set lets Check retry every interval until space frees
                // up.
                return;
            }
        }
        

		FloatText.CreateFloatText(temp_cmd.sd.display_name, transform.position + new Vector3(0, 0.5f), 0.8f).SetSize(1.5f);

        SingletonCMN<GlobalEvent>.self.PICK_UP_ITEM?.Invoke(pick_content, instant);

		picked = true;


		ring.gameObject.SetActive(false);
        // Floats up one unit and fades over half a second; the object is destroyed after one
        // second.
        transform.DOMoveY(transform.position.y + 1, 0.5f);
        GetComponent<SpriteRenderer>().DOKill();
        GetComponent<SpriteRenderer>().DOFade(0, 0.5f);
        sr.DOKill();
        sr.DOFade(0, 0.5f);

        SingletonCMN<SFX>.self.Play(SFX.lib.ac_pickable, SoundChannel.UI, true);
        Destroy(gameObject, 1);
    }

    public void AddText(string name)
    {
        STG.self.GetFloatText().Show(name, transform.position, 0.8f);
    }

    public enum PickableType
    {
        BOTH,
        ITEM,
        INSTANT,
    }


    public static Pickable GenPickable(Vector3 pos, bool big = false, PickableType type = PickableType.BOTH)
    {
        var rsc = STG.self.CreateRes<Pickable>("Pickable", null);
        rsc.SetUp(pos, big, type);

        // Only this random variant raises the generation event.
        SingletonCMN<GlobalEvent>.self.EVENT_PICKABLE_GEN?.Invoke(rsc);

        return rsc;
    }

    public static Pickable GenPickable(Vector3 pos, SD_Cmd sd, bool is_instant = false, bool is_big = false)
    {
        var rsc = STG.self.CreateRes<Pickable>("Pickable", null);
        rsc.SetUp(pos, sd, is_instant, is_big);
        return rsc;
    }

    protected void AdjustPos()
    {
        NavMeshHit h;
        // Snaps to the nearest navmesh point within 100 units across all areas; if none is found,
        // the position is kept.
        if (NavMesh.SamplePosition(transform.position, out h, 100, -1))
        {
            transform.position = h.position;
        }
    }

    /// <summary>
    /// for switch item
    /// </summary>
    /// <param name="cmd"></param>
    public void SetContent(SD_Cmd cmd , bool inst = false)
    {
        // Re-renders so the sprite and ring style match the new content and instant flag.
        pick_content = cmd;
        this.instant = inst;
        Render();
    }
}

/*
 * Preview drawn at the building placement cursor. Each frame it follows STG's selected cell, asks
 * the can-build callback about the selected command's unit, and picks a footprint sprite from the
 * size and the result. It also shows the main weapon's maximum and minimum attack ranges as slowly
 * rotating circles. With no cursor position, all three renderers are hidden.
 */
using DG.Tweening;
using UnityEngine;

public class TEMP_BD_SEL : MonoBehaviour
{
    public MulSp msp;
    public SpriteRenderer sr;

    public SpriteRenderer atk_range_max;
    public SpriteRenderer atk_range_min;

    public void Start()
    {
        atk_range_max.transform.DORotate(new Vector3(0, 0, 360), 10f, RotateMode.FastBeyond360).SetRelative(true).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);

        atk_range_min.transform.DORotate(new Vector3(0, 0, 360), 20f, RotateMode.FastBeyond360).SetRelative(true).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
    }

    // Update is called once per frame
    void Update()
    {



        if (!STG.self.temp_bd_sel_pos.HasValue)
        {
            sr.enabled = false;
            atk_range_max.enabled = false;
            atk_range_min.enabled = false;
            return;
        }

        var pos = STG.self.temp_bd_sel_pos.Value;
        sr.enabled = true;
        transform.position = STG.toWP(pos);


        if (STG.self.callback_canbuild == null) return;

        var eqcmd = STG.self.selected_button.data_cmd;
        var ccfro = STG.self.callback_canbuild.Invoke(pos, eqcmd.unit_main.sd.bd_size, eqcmd.is_drop_bd.value, true, true, eqcmd.unit_main.req_power_zone.value);
        // Sprites come in rows of three per footprint size, e.g. size 2 starts at index 3.
        var sp_indx = (STG.self.temp_bd_sel_size - 1) * 3;

        // Result 1 adds offset 0, result 2 adds 2, and anything else adds 1; size 2 with result 2
        // gives sprite 5.
        if (ccfro == 1)
        {
            sp_indx += 0;
        }
        else if (ccfro == 2)
        {
            sp_indx += 2;
        }
        else
        {
            sp_indx += 1;
        }

        msp.setSprite(sp_indx, true);

        // Size-2 footprints shift both circles half a unit on each axis.
        if (eqcmd.unit_main.sd.bd_size == 2)
        {
            atk_range_max.transform.localPosition = new Vector3(0.5f, 0.5f);
            atk_range_min.transform.localPosition = new Vector3(0.5f, 0.5f);
        }
        else
        {
            atk_range_max.transform.localPosition = new Vector3(0, 0);
            atk_range_min.transform.localPosition = new Vector3(0, 0);
        }

        if (eqcmd.weapon_main != null)
        {
            var r1 = eqcmd.weapon_main.attack_range.value;

            // Circle scale is half the range, e.g. range 6 gives scale 3; a range of 1 or less
            // hides the outer circle.
            if (r1 > 1)
            {
                atk_range_max.enabled = true;
                atk_range_max.transform.localScale = Vector3.one * r1 * 0.5f;
            }
            else
            {
                atk_range_max.enabled = false;
            }

            var r2 = eqcmd.weapon_main.attack_range_min.value;
            // Any positive minimum range shows the inner circle.
            if (r2 > 0)
            {
                atk_range_min.enabled = true;
                atk_range_min.transform.localScale = Vector3.one * r2 * 0.5f;
            }
            else
            {
                atk_range_min.enabled = false;
            }
        }

    }
}

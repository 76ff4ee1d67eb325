/*
 * Shows the spot a move command points at. Mark puts it at a world position, fires the "mark"
 * animator trigger and recolors every child MulColor when the mode flips between normal and
 * attack. Update hides the spot once no commanded walker unit is still moving.
 */
using UnityEngine.Purchasing;
using UnityEngine;

public class CMDSpot : MonoBehaviour
{
    public Animator ani;
    MulColor[] mcs;
    bool last_attack_mode;
    public void Mark(Vector3 wpos, bool attack_mode = false)
    {
        if (mcs == null)
        {
            mcs = GetComponentsInChildren<MulColor>(true);
        }
        transform.position = wpos;
        ani.SetTrigger("mark");

        // Colors change only on a mode switch, so a first call with attack_mode false leaves the
        // children on their prefab color.
        if (last_attack_mode != attack_mode)
        {
            last_attack_mode = attack_mode;
            foreach (var m in mcs)
            {
                m.setColor(last_attack_mode ? 1 : 0);
            }
        }
    }

    private void Update()
    {
        // With no commanded units the spot stays visible.
        if (STG.self.command.units.Count > 0)
        {
            bool is_active = false;
            foreach (var  u in STG.self.command.units)
            {
                if (u.move != null && u.sd.move_type == MOVE_TYPE.WALKER && u.move.moving)
                {
                    is_active = true;
                    break;
                }
            }

            if (!is_active)
            {
                gameObject.SetActive(false);
            }
        }
    }
}

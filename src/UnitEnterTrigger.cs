/*
 * Fires EventTrigger when a non-stationed troop under the player's command stands within
 * check_range. It scans every half second, but only once the cd countdown has run out.
 */
using System;
using System.Security;
using UnityEngine;
using UnityEngine.AI;

public class UnitEnterTrigger : MonoBehaviour
{
    public float check_range = 1f;
    protected Collider2D[] temps = new Collider2D[10];
    float timer;
    public float cd;
    public Action EventTrigger;
    private void Update()
    {
        // cd keeps dropping every frame, so setting it positive delays scanning by that much game
        // time.
        cd-=STG.game_delta_time;
        if (cd>0)
        {
            return;
        }
        timer+=STG.game_delta_time;
        if (timer>0.5f)
        {
            timer=0;
            for (int i = 0; i < temps.Length; i++)
            {
                temps[i]=null;
            }
            LayerMask mask=LayerMask.GetMask("PLAYER");
            Physics2D.OverlapCircleNonAlloc(transform.position,check_range,temps,mask);
            for (int i = 0; i < temps.Length; i++)
            {
                if (temps[i]!=null)
                {
                    var stg_unit=temps[i].GetComponent<STG_Unit>();
                    if (stg_unit==null)
                    {
                        continue;
                    }
                    if (stg_unit.stationed)
                    {
                        continue;
                    }
                    if (!STG.self.command.units.Contains(stg_unit))
                    {
                        continue;
                    }
                    if (stg_unit.sd.unit_type!=UNIT_TYPE.TROOP)
                    {
                        continue;
                    }
                    // It fires once per scan, however many troops qualify.
                    EventTrigger();
                    return;
                }
            }
        }
    }
}

/*
 * Moves every player unit built from the parent command's main unit into a square spiral formation
 * centred on the target.
 */
using System.Collections.Generic;
using UnityEngine;

public class SK_PARENT_MOVE : Skill
{
    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);
        if (sd_skill.main.Has("veffect"))
        {
            VEffect.CreateAtPos(sd_skill.main.GetAsString("veffect"), wpos);
        }

        EqCmd parent;
        var parent_name = sd_skill.main.GetAsString("parent");
        if(!STG.self.dic_cmd.TryGetValue(parent_name, out parent))
        {
            return;
        }

        var targets = new List<STG_Unit>();

        foreach(var unit in STG.self.unit_manager.player.Keys)
        {
            if(unit.sd == parent.unit_main.sd)
            {
                targets.Add(unit);
            }
        }

        DoFormation(targets, wpos);
    }

    public void DoFormation(List<STG_Unit> bos,Vector3 wpos)
    {
        if(bos.Count==0)
        {
            return;
        }

        var index = 0;
        var radius = 1;

        Vector3 CC = Vector3.zero;
        Vector3 direction = Vector3.left;

        // Square spiral: each ring length radius gets two legs, turning 90 degrees after each leg.
        // Starting leftward, the offsets run (0,0), (-1,0), (-1,-1), (0,-1), (1,-1), (1,0), (1,1),
        // so the slots stay one unit apart.
        while (index < bos.Count)
        {
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < radius; j++)
                {
                    // Setting guard_pos as well keeps the AI anchored at the new slot after the
                    // move.
                    bos[index].unit_ai.guard_pos = wpos + CC;
                    bos[index].move.MoveTo(wpos + CC);
                    CC += direction;
                    index++;
                    // This breaks only the inner loop. The check after turning ends the leg loop,
                    // and the while condition ends the rest.
                    if (index == bos.Count)
                    {
                        break;
                    }
                }
                direction = Quaternion.Euler(0, 0, 90) * direction;
                if (index == bos.Count)
                {
                    break;
                }
            }
            radius++;
        }
    }
}

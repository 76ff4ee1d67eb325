/*
 * For each non-hero unit in the command, adds half its current HP to reduced_hp (80 current adds
 * 40) and fires the skill weapon at the target from that unit's body center.
 */
using UnityEngine;

public class SK_SOUL_WEAPON : Skill
{
    public override void Trigger(Vector3 wpos)//在特定位置Cast武器
    {
        base.Trigger(wpos);
        foreach (var unit in STG.self.command.units)
        {
            if (STG.self.hero_unit == unit)
            {
                continue;
            }
            var hp = unit.cur_hp * 0.5f;
            Debug.Log("soul + " + unit.name + hp + "/" + unit.unit_data.max_hp.value);

            unit.reduced_hp += hp;

            CastWeapon(wpos, unit.GetBodyCenter());
        }
    }
}

/*
 * Skill that fires its weapon once per qualifying unit in the player's command list, from the
 * target point or from each unit's body centre. OnLevelStart reads the filters and limits from the
 * skill data. Trigger walks STG.self.command.units and applies the unit-type filter and the
 * optional mother-command filter. It stops at max_repeat or, when repeat_by_ammo is set, at the
 * command's ammo cost.
 */
using UnityEngine;

public class SK_SIMPLE_WEAPON_BY_UNIT : Skill
{
    private float rd_offset;
    private bool from_mother_eq;
    private string mother_eq;
    private bool from_self;
    private bool repeat_by_ammo;
    private float max_repeat;

    private UNIT_TYPE unit_type = UNIT_TYPE.TROOP;

    public override void OnLevelStart()
    {
        base.OnLevelStart();
        rd_offset = sd_skill.main.GetAsFloat("rd_offset");
        from_self = sd_skill.main.GetAsBool("self");
        from_mother_eq = sd_skill.main.GetAsBool("from_mother");
        mother_eq = sd_skill.main.GetAsString("mother_cmd");
        // A value of -1 means there is no repeat cap.
        max_repeat = sd_skill.main.GetAsFloat("max_repeat", -1);
        repeat_by_ammo = sd_skill.main.GetAsBool("repeat_by_ammo");
        // ALL turns off the type filter. Enum.Parse throws on a name that is not a UNIT_TYPE
        // member.
        unit_type = (UNIT_TYPE)System.Enum.Parse(typeof(UNIT_TYPE), sd_skill.main.GetAsString("type","TROOP"));
    }

    public override void Trigger(Vector3 wpos)
    {
        base.Trigger(wpos);

        int counter = 0;

        //Repeat
        if (cmd.HasValue("repeat_num"))
        {
            // A repeat_num on the command overwrites the field, and the field is not restored, so
            // the new cap also holds for later triggers.
            max_repeat =  cmd.Get<float>("repeat_num").value;
        }

        //執行
        foreach(STG_Unit u in STG.self.command.units)
        {
            if (max_repeat != -1 && counter >= max_repeat)
            {
                break;
            }

            if(repeat_by_ammo && counter >= cmd.cost_ammo.value)
            {
                break;
            }

            if (Filter_Unit(u))
            {
                // With from_mother set, only units whose cmd is the command registered under
                // mother_cmd qualify. A key that is not registered excludes every unit.
                if(!from_mother_eq || (STG.self.dic_cmd.ContainsKey(mother_eq) && u.cmd == STG.self.dic_cmd[mother_eq])) 
                {  
                    Vector3 pos = wpos;

                    if (from_self)
                    {
                        pos = u.GetBodyCenter();
                    }
                       
                    // Each cast point is scattered randomly within a radius of 1 around pos. The
                    // counter counts only units that actually fired.
                    CastWeapon(pos + (Vector3)Random.insideUnitCircle, u.transform.position);
                    counter++;
                }
            }
        }

        //VFX
        if (sd_skill.main.Has("veffect"))
        {
            VEffect.CreateAtPos(sd_skill.main.GetAsString("veffect", ""), wpos);
        }       
    }

    public bool Filter_Unit(STG_Unit u)
    {
        if(unit_type != UNIT_TYPE.ALL)
        {
            if (u.sd.unit_type != unit_type)
            {
                return false;
            }
        }
        

        return true;
    }
}

/*
 * Base for effects that spawn units near the host. OnStart reads all spawn settings from the
 * effect data, and CreateUnit builds one unit from them, so subclasses call CreateUnit after
 * OnStart. The unit type comes from a random pick in a common group, from a command in the stage's
 * command table, or from a plain unit definition, in that order of preference.
 */
using UnityEngine;

public class Effect_UNIT_Smn_Unit_Base : UnitEffect
{
    protected bool station;
    protected bool random_hp;
    protected int num;
    protected string sd_name;
    protected string effect;
    protected float life;
    protected float rd_offset;
    protected float offset_y;
    protected float offset_x;
    protected Fraction fraction;
    protected bool walk_out;

    public override void OnStart()
    {
        base.OnStart();
        station = sd.main.GetAsBool("station", false);
        random_hp = sd.main.GetAsBool("random_hp", false);
        walk_out = sd.main.GetAsBool("walk_out", false);
        num = sd.main.GetAsInt("num", 1);
        // Defaults to the host's own definition. The literal "source" switches to the source
        // unit's definition below.
        sd_name = sd.main.GetAsString("unit", target.sd.name);
        effect = sd.main.GetAsString("effect", "");
        life = sd.main.GetAsFloat("life", 0);
        // The scatter radius defaults to 0.3 when several units spawn and to 0 for one, so a
        // single spawn lands exactly on the offset point.
        rd_offset = sd.main.GetAsFloat("rd_offset", num > 1 ? 0.3f : 0);
        offset_y = sd.main.GetAsFloat("offset_y", 0);
        offset_x = sd.main.GetAsFloat("offset_x", 0);
        fraction = sd.main.GetAsEnum<Fraction>("fraction", Fraction.NONE);

        if (sd_name == "source")
        {
            sd_name = source.sd.name;
        }
    }

    protected virtual STG_Unit CreateUnit()
    {
        Vector2 pos = target.transform.position;
        pos.x += offset_x;
        pos.y += offset_y;

        STG_Unit u = null;

        // A NONE fraction is resolved to the host's side once and then kept in the field for later
        // calls.
        if (fraction == Fraction.NONE) fraction = target.fraction;

        if (!walk_out)
        {
            pos += Random.insideUnitCircle * rd_offset;
        }

        if (sd.main.Has("cmn"))
        {
            string cmn_name = sd.main.GetAsString("cmn");
            if (SDBase<SD_Common>.Has(cmn_name, true))
            {
                SD_Common cmn = SDBase<SD_Common>.dic[cmn_name].GenGroupRandomSimple();
                u = STG.self.CreateUnitFromSD(cmn.value_unit, pos, fraction);
            }
        }
        else if(STG.self.dic_cmd.ContainsKey(sd_name))
        {
            u = STG_Unit.CreateUnitWithCMD(STG.self.dic_cmd[sd_name],fraction,pos);
        }
        else
        {
            u = STG.self.CreateUnitFromSD(sd_name, pos, fraction);
        }

        // Walk-out units spawn unscattered and are instead ordered to move one unit down, plus the
        // scatter.
        if (walk_out)
        {
            u.unit_ai.OnCmdMove(pos + Vector2.down + Random.insideUnitCircle * rd_offset, false);
        }

        //生命时间
        if (this.life > 0)
        {
            u.max_life_time = this.life;
            u.life_time = u.max_life_time;
        }

        //加入编队
        if (target.unit_group != null)
        {
            target.unit_group.AddUnit(u);
        }

        //随机hp
        if (random_hp) u.reduced_hp = u.unit_data.max_hp.value * Random.Range(0.3f, 0.7f);

        // spawned marks the unit so that die-triggered spawners skip it.
        u.spawned = true;

        if (station)
        {
            u.SetAsStationed();
        }

        if (!string.IsNullOrEmpty(effect))
        {
            u.effect_host.AddUnitEffect_NEW(SD_Effect.dic[effect], target);
        }


        return u;
    }
}

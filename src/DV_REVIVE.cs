/*
 * Acts as a placeholder unit that counts up to a revive time and then, through its own scripted
 * death, brings back a unit or a building. One of the SetReviveData overloads must run first. The
 * SD_UNIT form stores only the unit data, while the EqCmd form also registers building-type
 * placeholders with the unit manager. OnGameUpdate advances the timer and mirrors it into the sp
 * bar. OnDieEnd then chooses between a troop respawn, a building rebuild or plain unit creation.
 */
using DG.Tweening;
using UnityEngine;

public class DV_REVIVE : STG_Unit
{
    public EqCmd eq_cmd;

    public SD_UNIT revive_unit;

    public float timer;
    public float TIME_REVIVE = 15.0f;
    
    public void SetReviveData(SD_UNIT sd_unit, float time = 15f)
    {
        this.revive_unit = sd_unit;
        this.TIME_REVIVE = time;
        this.timer = 0;
    }
    
    public void SetReviveData(EqCmd _eq_cmd, float time = 15.0f)
    {
        this.eq_cmd = _eq_cmd;
        revive_unit = eq_cmd.unit_main.sd;
        
        if (revive_unit.unit_type == UNIT_TYPE.BD)
        {
            STG.self.unit_manager.RegBD(this);
        }
        
        this.TIME_REVIVE = time;
        this.timer = 0f;
    }

    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        if (dead) return;
        
        // The attack-speed multiplier scales the revive speed: with atk_speed_mul at 2 and
        // TIME_REVIVE at 15, revival takes 7.5 seconds of game time.
        timer += STG.game_delta_time * unit_data.atk_speed_mul.value;
        sp_value_max = TIME_REVIVE;
        sp_value = timer;
        if (timer >= TIME_REVIVE)
        {
            // The handler is hooked just before DieAlt, so the respawn runs when the death
            // sequence finishes rather than at once.
            EVENT_DieEnd += OnDieEnd;
            this.DieAlt();
        }
    }
    
    void OnDieEnd(STG_Unit unit)
    {
        if (eq_cmd != null)
        {
            if (eq_cmd is EqCmd_TROOP)
            {
                STG_Unit unitt;
               unitt= STG_Unit.CreateUnitWithCMD(eq_cmd, Fraction.PLAYER, this.transform.position);
                unitt.move.MoveTo(this.transform.position);
                unitt.SetAsStationed(0f);
            }
            else
            {
                // A non-troop command rebuilds a building at the placeholder's bd_pos, after
                // removing the registration that the EqCmd overload made for building types.
                STG.self.unit_manager.UnRegBD(this);
                STG.self.BuildBDWithProcess(revive_unit.name, this.bd_pos, this.fraction, eq_cmd);
            }
        }
        else
        {
            // Without a command, the unit is recreated by name from its data and activated
            // straight away.
            STG.self.CreateUnitFromSD(revive_unit.name,this.transform.position,fraction).DoActivate(null);
        }
    }
}

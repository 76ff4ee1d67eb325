/*
 * Three summon effects. Effect_UNIT_Maintain_Unit keeps up to max created units alive, creating
 * one every time seconds while below the cap. Effect_UNIT_Maintain_SMN_Unit keeps one player
 * summon of the cmd's unit and counts the training time down again after it dies.
 * Effect_UNIT_Hatch_Unit creates num units after time seconds and kills its carrier. Both Maintain
 * effects delete themselves when the target has no cmd, and each effect shows its progress as a
 * bar on the target.
 */
using System.Collections.Generic;
using UnityEngine;


[xc.ExportCSLua]
public class Effect_UNIT_Maintain_Unit : Effect_UNIT_Smn_Unit_Base
{
    private int max;
    private float time;
    private float timer;

    List<STG_Unit> maintain_units = new List<STG_Unit>();

    public override void OnStart()
    {
        base.OnStart();
        maintain_units.Clear();
        max = sd.main.GetAsInt("max");
        time = sd.main.GetAsFloat("time");
        // Without a cmd, the effect deletes itself before subscribing. The removal in OnEnd then
        // does nothing, because removing a handler that was never added has no effect on a C#
        // delegate.
        if (target.cmd == null)
        {
            tobedel = true;
            return;
        }
        timer = 0;
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_UNSTATION += OnMaintainDie;
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_UNSTATION -= OnMaintainDie;
    }

    /// <summary>
    /// Serves both the global unstation event and each unit's die event, so a unit leaves the list
    /// by either path. Removing a unit that is not in the list does nothing.
    /// </summary>
    public void OnMaintainDie(STG_Unit u)
    {
        maintain_units.Remove(u);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // At the cap, the bar is hidden and timer is frozen, so counting resumes from its leftover
        // value once a unit is lost.
        if(maintain_units.Count >= max)
        {
            target.hpbar.RemoveBar("MAINTAIN_UNIT");
            return;
        }
        target.hpbar.SetBar("MAINTAIN_UNIT", timer / time, null, "");
        timer += STG.game_delta_time;


        if(timer < time)
        {
            return;
        }
        // Subtracting time keeps the overshoot, but only one unit is created per frame.
        timer -= time;
        STG_Unit c = CreateUnit();
        maintain_units.Add(c);
        c.EVENT_Die += OnMaintainDie;
    }

}




[xc.ExportCSLua]
public class Effect_UNIT_Maintain_SMN_Unit : UnitEffect
{
    /// <summary>
    /// Multiplies the countdown rate and is reset to 1 on every start.
    /// </summary>
    float speed_up_mul = 1;
    STG_Unit maintain_unit;
   
    float timer;

    public override void OnStart()
    {
        base.OnStart();
        if(target.cmd == null)
        {
            tobedel = true;
            return;
        }
        timer = 0;
        // With buff_level on the linked cmd, the first summon waits the full training time.
        // Without it, timer stays 0 and the summon appears on the first update.
        if(this.link_cmd != null && link_cmd.HasValue("buff_level"))
        {
            timer = target.cmd.unit_smn.sd.bd_train_time;
        }
        speed_up_mul = 1;
        if(this.link_cmd != null && link_cmd.HasValue("buff_level_B"))
        {
            // buff_level_B adds to the rate: 0.5 makes the countdown run 1.5 times as fast, so a
            // training time of 10 takes about 6.7 s.
            speed_up_mul += link_cmd.Get<float>("buff_level_B").value;
        }
    }
    public void OnMaintainDie(STG_Unit u)
    {
        maintain_unit = null;
        // A death restarts the countdown from the full training time.
        timer = target.cmd.unit_smn.sd.bd_train_time;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if(maintain_unit != null)
        {
            return;
        }
        timer -= STG.game_delta_time * speed_up_mul;
        // The bar shows the elapsed fraction: timer 4 with training time 10 fills it to 0.6.
        target.hpbar.SetBar("MAINTAIN_UNIT", 1 - timer / target.cmd.unit_smn.sd.bd_train_time, null, "");

        if (timer > 0)
        {
            return;
        }

        maintain_unit = STG_Unit.CreateUnitAsSMN(target.cmd, Fraction.PLAYER,target.transform.position);
        VEffect.CreateAtPos("H_CHRNO_FIGHTER_TP_EFFECT",  maintain_unit.transform.position);
        maintain_unit.EVENT_Die += OnMaintainDie;
    }

}






[xc.ExportCSLua]
public class Effect_UNIT_Hatch_Unit : Effect_UNIT_Smn_Unit_Base
{
    private float time;
    private float timer;
    
    public override void OnStart()
    {
        base.OnStart();
        time = (sd.main.GetAsFloat("time"));
        timer = 0;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        target.hpbar.SetBar("HATCH_UNIT", timer / time, null, "");
        timer += STG.game_delta_time;


        if (timer > time)
        {
            
            // All num units are created in the same frame, and then the carrier dies.
            for(int i = 0; i < num; i++)
            {
                CreateUnit();
                
            }
            target.Die(true);
            
            timer = 0;
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        // The hatch bar is removed when the effect ends.
        target.hpbar.RemoveBar("HATCH_UNIT");
    }
}

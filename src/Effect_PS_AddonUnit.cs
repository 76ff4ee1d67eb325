/*
 * Keeps up to smn_num summoned units alive around the hero. Every frame while the command is
 * activated, it prunes dead entries. It then refills the summon timer, capped at smn_cd, and
 * starts one summon through DoSmnSingleUnit when live plus in-flight units are below the cap. The
 * timer also drives the hero's sp bar, and subclasses supply the actual summon.
 */
using System.Collections.Generic;
using UnityEngine;

/*
	effect "PS_AddonUnit"

	end
 */
public class Effect_PS_AddonUnit : CmdEffect {


    public List<STG_Unit> units = new List<STG_Unit>();

    public int max_num;
    /// <summary>
    /// Counts summons started but not yet created, so that asynchronous spawns do not overshoot
    /// max_num.
    /// </summary>
    public int units_num_summoning;

    public float smn_cd;
    float timer_cd = 0;

    public override void OnStart()
    {
        base.OnStart();

        max_num = (int)cmd.Get<float>("smn_num").value;

        smn_cd = 0;
        if(cmd.HasValue("smn_cd"))
        {
            smn_cd = cmd.Get<float>("smn_cd").value;
        }
        // Starting the timer full allows the first summon without waiting.
        timer_cd = smn_cd;
    }


    public override void OnUpdate()
    {
        base.OnUpdate();

        if (cmd.activated)
        {
            for (int i = 0; i < units.Count; i++ )
            {
                STG_Unit u = units[i];
                if(u == null || u.dead)
                {
                    units.Remove(u);
                    // Stepping i back after a removal keeps the next element from being skipped.
                    i--;
                }
            }




            if (STG.self.hero_unit == null || STG.self.hero_unit.dead)
            {
                // Without a live hero the timer empties, so a respawned hero waits a full
                // cooldown.
                timer_cd = 0;
                return;
            }

            if (smn_cd > 0 )
            {
                // This timer uses Unity's Time.deltaTime, while the other effects use
                // STG.game_delta_time.
                timer_cd += Time.deltaTime;
                if (timer_cd > smn_cd)
                    timer_cd = smn_cd;
            }


            if (units.Count + units_num_summoning < max_num)
            {
                // With smn_cd 0 the check always passes, so a summon starts on every frame while
                // below the cap.
                if(timer_cd >= smn_cd)
                {
                    timer_cd = 0;
                    DoSmnSingleUnit();
                }


                STG.self.hero_unit.sp_value_max = smn_cd;
                STG.self.hero_unit.sp_value = timer_cd;
            }
            else
            {
                // An sp_value_max of -1 is written when the cap is reached.
                STG.self.hero_unit.sp_value_max = -1;

            }
        }
    }

    protected virtual void DoSmnSingleUnit()
    {
    }
}

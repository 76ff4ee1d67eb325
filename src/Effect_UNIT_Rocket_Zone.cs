/*
 * Fires the linked command's summon weapon at a point 7 units above the target on a jittered
 * timer.
 */
using UnityEngine;

//目标每隔一段时间播放一个预制好的btw
public class Effect_UNIT_Rocket_Zone : UnitEffect
{
    private float tick;
    private float timer;

    public override void OnStart()
    {
        base.OnStart();
        tick = sd.main.GetAsFloat("tick", 2f);
        // A random starting phase keeps several holders from firing together.
        timer = Random.Range(0, tick);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        timer += STG.game_delta_time;
        if(timer > tick)
        {
            // Intervals run from tick to tick + 0.5 seconds.
            timer -= (tick + 0.5f * Random.value);
            link_cmd.weapon_smn.sd.TriggerAt(link_cmd.weapon_smn, target, target.transform.position + Vector3.up * 7, null);
        }
    }

}

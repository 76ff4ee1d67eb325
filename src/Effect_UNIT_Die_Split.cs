/*
 * On the target's death, spawns num copies of the target's command unit around the dead unit, once
 * per effect. Copies get a lifetime when time is set, otherwise join the target's group; each is
 * marked spawned and is either stationed or, for the player, registered with the command.
 */
using UnityEngine;

//分裂单位
public class Effect_UNIT_Die_Split : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.EVENT_Killed += OnKill;
    }

    private void OnKill(STG_Unit unit)
    {
        // Unsubscribes first so the split runs at most once per effect.
        target.EVENT_Killed -= OnKill;
        if(target.cmd == null)
        {
            return;
        }

        //如果单位是自己的，并且只能召唤单个单位时，生成数量需要进行过滤，否则我的作战单位会变得无限多
        if (sd.main.GetAsBool("stack", true) == false && target.spawned)
            return;

        bool station = false;
        int num = 1;
        if (sd.main.Has("station"))
        {
            // Only a value of exactly 1 turns stationing on.
            station = sd.main.GetAsFloat("station", 0) == 1;
        }
        if (sd.main.Has("num"))
        {
            num = (int)sd.main.GetAsFloat("num", 0);
        }
        float time = sd.main.GetAsFloat("time", -1);

        if (target.fraction == Fraction.PLAYER && STG.self.unit_manager.IsPlayerTroopsFull())
        {
            return;
        }

        for (int i = 0; i < num; i++)
        {
            // Normalizing the random point puts each copy on a ring 0.5 units from the dead unit.
            Vector3 pos = unit.transform.position + (Vector3)Random.insideUnitCircle.normalized * 0.5f;
            STG_Unit spawn = STG_Unit.CreateUnitWithCMD(target.cmd, target.fraction, pos);
            if (time > -1)
            {
                spawn.max_life_time = time;
                spawn.life_time = spawn.max_life_time;
            }
            else if(target.unit_group != null)
            {
                target.unit_group.AddUnit(spawn);
            }

            spawn.spawned = true;
            if (station)
            {
                spawn.SetAsStationed();
            }
            else if (target.fraction == Fraction.PLAYER)
                STG.self.command.RegUnit(spawn);
        }
    }
}

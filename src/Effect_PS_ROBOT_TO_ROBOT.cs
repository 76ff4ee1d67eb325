/*
 * Each player unit death adds 1 to cmd's capacity. When value_left reaches value_max, capacity is
 * reset to 0 and a unit of this command drops in at a new unit location and is stationed.
 * Subscribed at LevelStart and removed at LevelEnd.
 */
using UnityEngine;

//每有一定数量的机甲死亡，会投放一台同类机甲--这个原型来自Graphene的战术
public class Effect_PS_ROBOT_TO_ROBOT : CmdEffect
{
    public override void LevelStart()
    {
        base.LevelStart();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED += OnUnitDie;
    }

    public void OnUnitDie(STG_Unit unit) { 
        if(unit.fraction == Fraction.PLAYER)
        {
            cmd.capacity.AddCapacity(1f);
            // This is an exact equality test after AddCapacity; with value_max 5, the death that
            // brings value_left to 5 triggers the drop.
            if (cmd.capacity.value_left == cmd.capacity.value_max.value)
            {
                cmd.capacity.value_left = 0f;
                var spawn_loc = STG.self.command.GetNewUnitLocation();
                STG.self.DoUnitCreateFX(spawn_loc, (po) =>
                {
                    var u=STG_Unit.CreateUnitWithCMD(cmd, Fraction.PLAYER, po);
                    u.SetAsStationed(0);
                }, "U_DROPPOD_S",1f);
            }
        }
    }

    public override void LevelEnd()
    {
        base.LevelEnd();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED -= OnUnitDie;
    }
}

/*
 * Runs the base start and reads the group setting into a local.
 */
using UnityEngine;

//切换HERO组的命令
public class Effect_UNIT_Switch_Hero_Cmd : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        int group = sd.main.GetAsInt("group", 0);
    }
}

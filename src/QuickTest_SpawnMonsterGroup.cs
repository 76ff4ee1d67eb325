/*
 * Spawns the units of a named monster group, generated with the given force as a DEF group, around
 * a point above the origin. An unknown group name only logs a message.
 */
using UnityEngine;

public class QuickTest_SpawnMonsterGroup : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        string group_name = po.ObjValueAsString();
        float force = po.GetAsFloat("force", 0f);
        if (!SDBase<SD_Group>.Has(group_name, true))
        {
            Debug.Log("can not find monster group!");
            return;
        }

        foreach (MonsterGenUnit gen_unit in LevelMonsterInfo.GenLevelMonsterInfo(SDBase<SD_Group>.dic[group_name]).GenMonsterGroup(force, GROUP_TYPE.DEF).units)
        {
            // Positions scatter within radius 2 of (0, 3); for example, an offset of (1.2, 1.1)
            // gives (1.2, 4.1).
            Vector3 pos = UnityEngine.Random.insideUnitCircle * 2f + new Vector2(0f, 3f);
            MonsterGenAdvanced.CreateUnit(pos, gen_unit);
        }
    }
}

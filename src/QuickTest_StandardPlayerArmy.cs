/*
 * Spawns a fixed player army of nine units by data name, one hero entry plus eight troop entries,
 * and registers each unit with STG.self.command.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuickTest_StandardPlayerArmy : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        List<string> army = new List<string>();
        army.Add("H_HARDCORE");
        army.Add("T_HARDCORE_MINIBOT");
        army.Add("T_HARDCORE_MINIBOT");
        army.Add("T_HARDCORE_MINIBOT");
        army.Add("T_HARDCORE_MINIBOT");
        army.Add("T_HARDCORE_FORTRESS");
        army.Add("T_HARDCORE_FORTRESS");
        army.Add("T_HARDCORE_FORTRESS");
        army.Add("T_HARDCORE_ULTIMATE");

        foreach (string unit_name in army)
        {
            // Each unit lands at a random point within radius 2 of (0, -2), below the origin,
            // whereas the monster-group script spawns above it.
            Vector3 pos = UnityEngine.Random.insideUnitCircle * 2f + new Vector2(0f, -2f);
            STG_Unit unit = STG.self.CreateUnitFromSD(unit_name, pos, Fraction.PLAYER);
            STG.self.command.RegUnit(unit);
        }
    }
}

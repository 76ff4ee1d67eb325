/*
 * Retargets the chain onto a random player drone whose drone target's definition has hero set to
 * 1. That drone's position becomes the new origin. With no such drone the chain stops.
 */
using System.Collections.Generic;
using UnityEngine;

//select from hero drones, first come first serve
public class WeaponActionSEL_HERO_DRONE : WeaponAction
{
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
    }
    public override void Call()
    {
        base.Call();
        List<STG_Unit> sus = new List<STG_Unit>();
        foreach (var u in STG.self.unit_manager.player.Keys)
        {
            if (u.move is IDrone && (u.move as IDrone).GetDroneTarget().sd.main.GetAsInt("hero", 0) == 1)
            {
                sus.Add(u);
            }
        }
        if (sus.Count == 0) { return; }
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count-1
        // can be picked.
        STG_Unit new_tar = sus[Random.Range(0, sus.Count)];
        sd.Next(this, attacker, new_tar, new_tar.transform.position, tar_pos, base_damage);
    }
}

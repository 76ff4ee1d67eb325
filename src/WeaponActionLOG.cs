/*
 * Debug pass-through that logs its tag, the weapon's name and the base damage, then forwards
 * everything unchanged.
 */
using RTSTools;
using UnityEngine;
using UnityEngine.SceneManagement;

public class WeaponActionLOG : WeaponAction
{
    string tag;


    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        tag = parseObj.GetAsString("tag", "");
    }
    public override void Call()
    {
        base.Call();
        Debug.LogFormat("WeaponActionLog: tag={0} wp={1} dam={2}", tag, sd.name, base_damage);
        sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
    }
}

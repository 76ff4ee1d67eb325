/*
 * Casts the command registered under the parsed skill name at tar_pos. An unknown name does
 * nothing, and no next action is called.
 */
using UnityEngine;

public class WeaponActionSKILL : WeaponAction
{
    string skill;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        skill = parseObj.GetAsString("skill","");
    }

    public override void Call()
    {
        base.Call();
        EqCmd cmd;
        if(STG.self.dic_cmd.TryGetValue(skill,out cmd))
        {
            cmd.DoCastCMD(tar_pos);
        }
    }
}

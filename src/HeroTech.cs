/*
 * Applies one hero tech to a hero's command set, choosing by the tech's function type whether to
 * swap a command, upgrade one or add a passive one.
 */
using UnityEngine;

public class HeroTech
{
    public SD_Tech sd;
    public CP_HeroData heroData;
    public HeroTech(SD_Tech tech, CP_HeroData cps)
    {
        sd = tech;
        heroData = cps;
    }

    public void Activate()
    {
        switch (sd.function_type)
        {
            case SD_Tech.FunctionType.CMD_CHANGE:
                // This only logs; the method goes on, so the lookups below still run with the
                // blank name.
                if (string.IsNullOrEmpty(sd.target_cmd) || string.IsNullOrEmpty(sd.new_cmd))
                    Debug.LogError("指令替换的目标指令与新指令不能为空!");
                EqCmd cmd1 = heroData.dic_cmd[sd.target_cmd];
                EqCmd cmd2 = EqCmd.CreateFromString(sd.new_cmd, CmdPurpose.HERO_MAIN);
                // The new command takes the old one's place before the old one is destroyed.
                heroData.ReplaceCMD(cmd1, cmd2);
                cmd1.Destroy();
                break;

            case SD_Tech.FunctionType.CMD_UP:
                if (string.IsNullOrEmpty(sd.target_cmd) || string.IsNullOrEmpty(sd.link_cmd_up))
                    Debug.LogError("指令升级的目标指令与升级不能为空!");
                // An upgrade name that Has rejects makes this case do nothing.
                if (SDBase<SD_Cmd_Up>.Has(sd.link_cmd_up, true))
                {
                    EqCmd cmd3 = heroData.dic_cmd[sd.target_cmd];
                    var up = SDBase<SD_Cmd_Up>.dic[sd.link_cmd_up];
                    cmd3.DoUpgrade(up);
                }
                break;

            case SD_Tech.FunctionType.PS:
                if (string.IsNullOrEmpty(sd.new_cmd))
                    Debug.LogError("被动科技的新指令不能为空!");
                var cmd4 = EqCmd.CreateFromString(sd.new_cmd, CmdPurpose.HERO_PS);
                // Passive commands are filed under TECH_PS rather than replacing a main command.
                heroData.AddCmdByCategory(cmd4, CMD_CATEGORY.TECH_PS);
                break;

            default:
                break;
        }
    }
}

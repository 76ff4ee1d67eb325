/*
 * Reads show and hide indexes from config and maps each to one of five hero preset names. When
 * both presets exist as command lists, it enables every command of the first and disables every
 * command of the second, then flags the UI dirty.
 */
using UnityEngine;

//切换指定预设存储的技能
public class Effect_UNIT_Switch_Preset : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();

        //解析传入的显示和隐藏preset预设
        base.OnStart();
        int show = sd.main.GetAsInt("show", 0);
        int hide = sd.main.GetAsInt("hide", 0);

        string show_preset = GetPreset(show);
        string hide_preset = GetPreset(hide);
        if (SDBase<SD_Cmd_List>.Has(show_preset, true) && SDBase<SD_Cmd_List>.Has(hide_preset, true))
        {
            SwitchPreset(SDBase<SD_Cmd_List>.dic[show_preset], SDBase<SD_Cmd_List>.dic[hide_preset]);
        }
    }

    /// <summary>
    /// 切换显示 show_preset 隐藏 hide_preset
    /// </summary>
    /// <param name="show_preset"></param>
    /// <param name="hide_preset"></param>
    private void SwitchPreset(SD_Cmd_List show_preset, SD_Cmd_List hide_preset)
    {
        foreach(SD_Cmd show in show_preset.Get_SD_CMDs())
        {
            STG.self.dic_cmd[show.name].Enable();
        }

        // Disabling runs after enabling, so a command in both presets ends up disabled.
        foreach(SD_Cmd hide in hide_preset.Get_SD_CMDs())
        {
            STG.self.dic_cmd[hide.name].Disable();         
        }

        STG.self.ui.dirty = true;
    }

    /// <summary>
    /// 根据传入的数字获取preset
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    private string GetPreset(int index)
    {
        // Indexes 1 to 5 pick the skill, building, troop, preset3 and preset4 names from the
        // current level's hero; anything else logs an error and yields null.
        switch (index)
        {
            case 1: return STG.level_data.cpscript.heroData.sd_hero.preset_skill;
            case 2: return STG.level_data.cpscript.heroData.sd_hero.preset_bd;
            case 3: return STG.level_data.cpscript.heroData.sd_hero.preset_troop;
            case 4: return STG.level_data.cpscript.heroData.sd_hero.preset3;
            case 5: return STG.level_data.cpscript.heroData.sd_hero.preset4;
            default:
                Debug.LogError(string.Format("获取preset{0}失败，请检查表", index));
                return null;

        }
    }
}

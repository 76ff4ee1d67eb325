/*
 * Runs a defense level that is won only after the cooler machine reports done and an attack wave
 * has ended. PrepareLevel turns off the automatic win at wave end, finds the defended node named
 * in the level's def_node setting and resets both flags. OnCoolerMachineDone and OnAttackWaveEnd
 * each set their own flag and then call CheckAndFinish, so the two events may arrive in either
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelData_LAVA_Cooler_Machine : LevelData_StandardDefense
{

    #region 初始化&子流程

    STG_Unit cooler_machine;
    

    public override void Create(LevelConfigeration conf)
    {
        // Sets a default event node override before base creation uses it; a configured value is
        // kept.
        if (string.IsNullOrEmpty(event_node_override))
            event_node_override = "SP_NODE_SUPER_TURRET";
        base.Create(conf);

    }

    public override void PrepareLevel()
    {
        base.PrepareLevel();
        auto_win_wave_end = false;
        string node_name = sd_level.po_class.GetAsString("def_node");
        if (string.IsNullOrEmpty(node_name)){
            Debug.LogError("防御节点为空，请填写防御节点配置。");
        }
        // Takes the core unit of the first node whose definition name matches; an empty setting
        // only logs an error.
        foreach(var i in nodes)
        {
            if ( i.sd_node.name== node_name)
            {
                cooler_machine = i.core_unit;
                break;
            }
        }
        cooler_finish = false;
        wave_finish = false;
    }

    protected override IEnumerator proc_Wait()
    {
        STG.self.cam.SetOrth(3f, 0f);
        STG.self.cam.LookAt(GetNodeByType(MapEdPointType.X_DEF)[0].toVector3()+Vector3.up);
        STG.self.ui.movie.Show();
        STG.self.input.enabled = false;
        yield return 2f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_COOLER", "dialogue_start_1"), -1f);
        yield return 4f;
        STG.self.ui.movie.Hide(0f);
        yield return 0.5f;
        STG.self.ui.StartGameProcess();
        STG.self.input.enabled = true;
        yield return 2f;
        SingletonCMN<SFX>.self.Play(SFX.lib.ui_map_hint, SoundChannel.UI, true);
        STG.self.ui.boss_text.SetMainMSNText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_COOLER", "text_protecte"), ConstData.GetMainMsnIcon(ConstData.MAIN_MISSION_TYPE.DEF));
        yield return 4f;
    }

    bool cooler_finish = false;
    bool wave_finish = false;

    public void OnCoolerMachineDone()
    {
        cooler_finish = true;
        CheckAndFinish();
    }

    public override void OnAttackWaveEnd(AttackWave wave)
    {
        base.OnAttackWaveEnd(wave);
        wave_finish = true;
        CheckAndFinish();
    }

    public void CheckAndFinish()
    {
        // Starts the win sequence only once both flags are true; until then each call does
        // nothing.
        if(cooler_finish&&wave_finish)
        StartCoroutine(proc_Win(STG.self.player_base_pos));
    }

    protected override IEnumerator proc_Win(Vector3 pos)
    {
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_COOLER", "dialogue_end_1"), -1f);
        yield return 4f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LAVA_COOLER", "dialogue_end_2"), -1f);
        yield return 4f;
        LevelWin();
    }

    #endregion


}

/*
 * Counts down to an egg group hatching into an attack wave. Prepare finds the boss node by its
 * "ind" order and marks it, Update drives the warning and egg bar, and Do hatches the node and
 * ends. If the node is completed first, the behaviour ends early instead.
 */
using UnityEngine;
public class BB_HatchToAttackWave : LevelBehaviour
{
    private UI_LEVEL_SP_1_4 bar_egg;
    private VEffect vfx_mark;
    public override void Prepare()
    {
        base.Prepare();

        int ind = po.GetAsInt("ind", -1);
        if (ind == -1)
        {
            Debug.LogError("该Behaviour需要指定顺序");
        }
        // The boss node is chosen by "ind", which defaults to -1 when that setting is absent.
        attack_source_node = host.level.GetNodeByBossInd(ind);
        vfx_mark = VEffect.CreateAtPos("MARK_ENE_SMALL", attack_source_node.pos.toVector());
        // Relies on the level being a LevelData_BUG_Clear_Egg to reach its egg bar.
        bar_egg = (host.level as LevelData_BUG_Clear_Egg).bar_egg;
    }

    public override void Update()
    {
        // If the node is cleared during the countdown, the behaviour ends at once and returns
        // before base.Update.
        if (attack_source_node.completed)
        {
            End();
            return;
        }
        if (timer > 0)
        {
            STG.self.ui.boss_text.SetWarningText(this,
                SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "hint_hatching"), timer,
                time_prepare, attack_source_node);
            bar_egg.SetTimerText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_next_hatch")+timer.ToString("0"));
            // Shows the elapsed share of the prepare time, so timer 10 of 40 gives 0.75.
            bar_egg.SetBarPercent(1-timer/time_prepare);
        }
        else
        {
            bar_egg.SetTimerText(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_hatch_done"));
            bar_egg.SetBarPercent(1);
        }
        base.Update();
    }

    public override void Warn()
    {
        base.Warn();
        
        STG.self.ui.imp_note.Show("",SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_warn_hatch"));
    }

    public override void Do()
    {
        base.Do();
        STG.self.ui.imp_note.Show("",SingletonCMN<GlobalLocalization>.self.GetLocalizedString("BUG_CLEAR_EGG", "text_do_hatch"));
        (attack_source_node as Node_Boss_EggGroup).HatchToAttackWave();
        End();
    }

    public override void CleanUp()
    {
        base.CleanUp();
        // Removes the warning entry keyed by this instance, which was registered in Update.
        STG.self.ui.boss_text.RemoveWarningText(this);
    }

    public override void End(bool start_next = true)
    {
        base.End(start_next);
        // Null-conditional, because vfx_mark is only created in Prepare.
        vfx_mark?.End();
    }
}

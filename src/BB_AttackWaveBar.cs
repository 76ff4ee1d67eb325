/*
 * Adds a defence progress bar to an attack wave whose countdown comes from the inherited timer and
 * time_prepare.
 */
using UnityEngine;

public class BB_AttackWaveBar : BB_AttackWave
{
    UI_LEVEL_SP_DEF bar_def;
    public override void Prepare()
    {
        base.Prepare();
        var lsp = host.level.sp_ui;
        if (lsp == null)
            return;
        
        // Levels without a UI_LEVEL_SP_DEF leave bar_def null, so Update and End skip all bar
        // work.
        if (!(lsp is UI_LEVEL_SP_DEF))
            return;

        bar_def = lsp as UI_LEVEL_SP_DEF;
        bar_def.SetState((int)UI_LEVEL_SP_DEF.SHOW_STATE.ATTACKING);
    }

    public override void Update()
    {
        base.Update();
        if (bar_def != null && timer > 0)
        {
            bar_def.SetDes(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("DEFENSE", "hint_attackwave") + ConstData.GetTimeString(timer));
            // The bar fills as the timer falls: timer 30 of a 60-second prepare gives 0.5.
            bar_def.SetProgress(1 - timer / time_prepare);
        }
    }

    public override void End(bool start_next = true)
    {
        base.End(start_next);
        if (bar_def == null)
        {
            return;
        }
        // After the wave, the bar switches to the defending text and shows full.
        bar_def.SetDes(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("DEFENSE", "hint_defending"));
        bar_def.SetProgress(1);
    }
}

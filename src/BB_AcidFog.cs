/*
 * Runs a rising acid-fog meter. Prepare hooks unit deaths and reads the settings, Update raises
 * progress and drives the hint text, dialogues, fog effect and first environment value, and End
 * unhooks the handler. Deaths of the configured unit kind push the meter back.
 */
using UnityEngine;

public class BB_AcidFog : LevelBehaviour
{
    float progress = 0f;
    float reduce;
    float speed;
    string effect;
    string reduce_unit;
    Effect fog_effect;
    bool is_done_hint = false;
    bool is_danger_hint = false;
    
    public override void Prepare()
    {
        base.Prepare();
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED += OnUnitDie;
        progress = 0;
        reduce = po.GetAsFloat("reduce", 0);
        speed = po.GetAsFloat("speed", 0.1f);
        effect = po.GetAsString("effect");
        reduce_unit = po.GetAsString("unit");
    }

    public void OnUnitDie(STG_Unit u)
    {
        if(u.sd.name == reduce_unit)
        {
            // Clamped at 0: with progress 10 and reduce 25 the meter lands at 0, not -15.
            progress = Mathf.Max(0, progress - reduce);
        }
    }

    public override void Update()
    {
        base.Update();
        // With the default speed 0.1, the meter needs 1000 game-time seconds to climb from 0 to
        // 100.
        progress += STG.game_delta_time * speed;
    STG.self.ui.boss_text.SetWarningText(this, string.Format(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "hint_acid_fog"), progress.ToString("0")));
        if (progress >= 100)
        {
            // The danger dialogue shows once per crossing, and is_done_hint re-arms only after
            // progress drops below 100.
            if (!is_done_hint)
            {
                STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_danger_acid_fog") ,-1);
                is_done_hint = true;
            }

            fog_effect = STG.self.effect_host.AddEffect(SDBase<SD_Effect>.dic[effect], -1f);
            progress = 100;
        }
        else
        {
            is_done_hint = false;
            // Once progress falls below 100 the fog effect is flagged for deletion and the
            // reference is cleared.
            if(fog_effect != null)
            {
                fog_effect.tobedel = true;
                fog_effect = null;
            }
            
            // The warning fires once on passing 50 and re-arms when progress is back at 50 or
            // lower.
            if(progress > 50){
                if (!is_danger_hint)
                {
                    is_danger_hint = true;
                    STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("LEVEL_ACTION", "text_warn_acid_fog") ,-1);
                }
            }
            else
            {
                is_danger_hint = false;
            }
        }

        if (STG.self.env.Count > 0)
        {
            // Passes a 0..1 value, and the Count check skips levels that have no environment
            // entry.
            STG.self.env[0].SetValue(progress / 100);
        }
    }

    public override void End(bool start_next = true)
    {
        base.End(start_next);
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_DIED -= OnUnitDie;
    }
}

/*
 * Runs a level countdown that begins only after a warning dialogue once the level starts. When
 * time runs out, OnTimerEnd either loses the level or shows a time-up warning. From then on, the
 * player base takes damage each time the overtime passes tick. is_start gates the countdown, and
 * is_end makes the time-out happen once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Effect_STG_TIME_LIMIT : Effect
{
    public float time;
    public float damage;
    public float left_time;
    public bool is_end_level;
    private float tick = 1;

    bool is_end;
    bool is_start;
    public override void OnStart()
    {
        base.OnStart();
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START += OnLevelStart;
        // The data value is in minutes, so 2 becomes 120 seconds.
        this.time = sd.main.GetAsFloat("time") * 60f;
        this.damage = sd.main.GetAsFloat("dmg");
        this.is_end_level = sd.main.GetAsBool("end_level", false);
        this.left_time = time;
        this.is_end = false;
    }

    void OnLevelStart()
    {
        SingletonCMN<GlobalEvent>.self.EVENT_LEVEL_START -= OnLevelStart;
        StartCoroutine(proc_Start());
    }

    IEnumerator proc_Start()
    {
        yield return 1f;
        STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG","warn_time"), -1);
        yield return 2f;
        is_start = true;
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        // Nothing counts down until proc_Start has shown the warning and set is_start.
        if (!is_start) return;
        this.left_time -= STG.game_delta_time;
        if (left_time <= 0)
        {
            if (!is_end)
            {
                OnTimerEnd();
            }
            // Overtime builds up as a negative left_time. At -1.02 it passes tick, so the base is
            // hit once and left_time resets to 0, dropping the 0.02 overshoot.
            if (-left_time > tick)
            {
                left_time = 0;
                STG.self.OnCoreUnitDam(STG.level_data.player_base,damage);
            }
        }
    }

    void OnTimerEnd()
    {
        is_end = true;
        if (is_end_level)
        {
            STG.level_data.LevelLose(null);
        }
        else
        {
            STG.self.ui.dialogue.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("STG", "warn_time_up"), -1);
        }
    }
}

/*
 * Two polling checkers, each driven by an outside caller invoking Update. HeroMenuDetector
 * overlaps a circle every call and raises enter, stay and exit events for the hero. Any monster in
 * range holds those events back for WAIT_TO_OPEN seconds. PlayerCloseUpChecker searches every 0.3
 * seconds for a unit on the PLAYER layer and fires its callback once.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 영웅 기지 진입 체커
/// </summary>
public class HeroMenuDetector
{
    public Vector3 pos;

    public bool is_detect_hero;

    public System.Action EVENT_HERO_IN;
    public System.Action EVENT_HERO_OUT;
    public System.Action EVENT_HERO_STAY;
    public System.Action EVENT_FIRST_IN;

    VEffect vef;

    public bool active = true;
    public float range = 2.0f;
    public bool is_first_in = true;

    /// <summary>
    /// Countdown that holds back hero detection. It is refilled to WAIT_TO_OPEN whenever a monster
    /// is in range, and the hero counts as inside only once it reaches 0.
    /// </summary>
    float timer;
    const float WAIT_TO_OPEN = 2.0f;
    public HeroMenuDetector(Vector3 position, float range = 4, string vfx = "")
    {
        pos = position;
        this.range = range;
        if (!string.IsNullOrEmpty(vfx))
        {
            vef = VEffect.CreateAtPos(vfx, pos, range);
        }
        filter.SetLayerMask(ConstData.GetLayerMask(Fraction.BOTH));
        filter.useTriggers = true;
    }

    ContactFilter2D filter;
    List<Collider2D> cols = new List<Collider2D>();
    
    public void Update()
    {
        if (active == false)
        {
            return;
        }

        // Clamped at 0 so the next monster sighting always restarts the wait from a full 2
        // seconds.
        timer -= STG.game_delta_time;
        if (timer < 0)
        {
            timer = 0;
        }

        cols.Clear();
        Physics2D.OverlapCircle(pos, range, filter, cols);
        bool isHeorIn = false;
        for (int i = 0; i < cols.Count; i++)
        {
            var stgu = cols[i].GetComponent<STG_Unit>();
            if (stgu)
            {
                // A monster ends the scan and cancels the hero flag for this call, even if the
                // hero was found earlier in the list.
                if (stgu.fraction == Fraction.MONSTER)
                {
                    timer = WAIT_TO_OPEN;
                    isHeorIn = false;
                    break;
                }
                else if (stgu == STG.self.hero_unit)
                {
                    isHeorIn = true;
                }
            }
        }


        // Example: a monster leaves at t=0 while the hero stays. HERO_IN fires about 2 seconds
        // later, and HERO_STAY fires on every call after that.
        if (isHeorIn && timer <= 0)
        {
            if (!is_detect_hero)
            {
                OnHeroIn();
                is_detect_hero = true;
            }
            OnHeroStay();
        }
        else
        {
            // HERO_OUT fires when the hero leaves or when a monster enters the circle.
            if (is_detect_hero)
            {
                OnHeroOut();
                is_detect_hero = false;
            }
        }
    }
    void OnHeroIn()
    {
        if (is_first_in)
        {
            is_first_in = false;
            EVENT_FIRST_IN?.Invoke();
        }
        EVENT_HERO_IN?.Invoke();
        Debug.Log("HERO IN");
    }
    void OnHeroStay()
    {
        EVENT_HERO_STAY?.Invoke();
    }
    void OnHeroOut()
    {
        EVENT_HERO_OUT?.Invoke();
        Debug.Log("HERO OUT");
    }

    /// <summary>
    /// Ends the visual effect and clears the in, out and stay handlers. EVENT_FIRST_IN stays
    /// attached.
    /// </summary>
    public void Release()
    {
        vef?.End();
        EVENT_HERO_IN = null;
        EVENT_HERO_OUT = null;
        EVENT_HERO_STAY = null;
    }
}

public class PlayerCloseUpChecker
{
    public Vector3 pos;

    public float unit_gen_radius;

    public bool guard_generated;

    float checking_timer;
    const float CHECKING_TIME_INTERVAL = 0.3f;

    const float CHECKING_SIZE = 7;

    int target_lm;

    public PlayerCloseUpChecker()
    {
        target_lm = LayerMask.GetMask("PLAYER");
    }

    public System.Action cb_close_up;

    public bool active = true;

    public void Update()
    {
        if (active == false)
        {
            return;
        }

        if (STG.self.paused)
            return;

        // Once guard_generated is set, polling stops, so cb_close_up fires at most once until a
        // caller clears the flag.
        if (guard_generated == false)
        {
            checking_timer += STG.game_delta_time;
            if (checking_timer > CHECKING_TIME_INTERVAL)
            {
                // Subtracting the interval instead of zeroing the timer keeps the cadence. A 0.35
                // s total checks once and carries 0.05 s into the next interval.
                checking_timer -= CHECKING_TIME_INTERVAL;

                Check();
            }
        }
    }

    /// <summary>
    /// The search radius is the fixed 7 plus the guard spawn radius. For example, a spawn radius of
    /// 3 searches 10 units out.
    /// </summary>
    void Check()
    {
        //가드 유닛 포함 사이즈
        DoSearch(CHECKING_SIZE + unit_gen_radius);
    }

    void DoSearch(float range)
    {
        // OverlapCircle returns only one collider here. If that collider has no STG_Unit, nothing
        // triggers on this tick.
        Collider2D col = Physics2D.OverlapCircle(pos, range, target_lm);
        if (col != null && col.GetComponent<STG_Unit>() != null)
        {
            Debug.Log("Player Close Up Check");
            guard_generated = true;
            cb_close_up?.Invoke();
        }
    }
}

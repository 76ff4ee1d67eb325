/*
 * Egg unit that counts up to a hatch time read from its SD data (default 5, scaled by
 * hatching_speed). It then spawns one randomly chosen small bug of its own fraction, with a
 * lifetime taken from child_life (default -1). The egg then calls Die, and EventHatch reports the
 * new unit.
 */
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;


public class MSN_MonsterEgg : STG_Unit
{
    public System.Action<STG_Unit> EventHatch;
    bool hatching;
    float time_hatch;
    float time_hatch_max;
    float child_life;
    public override void InitData()
    {
        base.InitData();
        float hatch_time = sd.main.GetAsFloat("hatch_time", 5); 
        child_life = sd.main.GetAsFloat("child_life", -1);
        StartHatching(hatch_time);
    }

    public void StartHatching(float time)
    {
        time_hatch_max = time;
        time_hatch = 0;
        hatching = true;
    }

    float hatching_speed = 1;
    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        if (hatching)
        {
            time_hatch += STG.game_delta_time * hatching_speed;
            // Clearing hatching before Hatch makes it run only once.
            if (time_hatch >= time_hatch_max)
            {
                hatching = false;
                Hatch();
            }
            sp_value_max = time_hatch_max;
            sp_value = time_hatch ;
        }
        else
        {
            sp_value_max = -1;
        }
    }


    public void Hatch()
    {
        Vector3 center = transform.position;
        WeightedList<SD_UNIT> bugs = new WeightedList<SD_UNIT>();
        // Each of the three bug types has weight 1, so each is equally likely.
        bugs.Add(SDBase<SD_UNIT>.dic["T_BUG_SPIT_SMALL"], 1);
        bugs.Add(SDBase<SD_UNIT>.dic["T_BUG_MELEE_SMALL"], 1);
        bugs.Add(SDBase<SD_UNIT>.dic["T_BUG_SHOCK_SMALL"], 1);
        var u = STG.self.CreateUnitFromSD(bugs.GetRemove().name, center, fraction);
        u.max_life_time = child_life;
        u.life_time = u.max_life_time;
        // Die is called before EventHatch fires, so listeners receive the child after the egg's
        // death has been triggered.
        Die(true);
        EventHatch?.Invoke(u);
    }
}

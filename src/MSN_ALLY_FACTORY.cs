/*
 * Spawns a player unit near itself every TIME_INTERVAL while fewer than UNIT_MAX of its units
 * remain, optionally sending each to guard around cmd_pos. It tracks the spawned units through
 * their death event and kills the remaining ones when it dies.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Random = UnityEngine.Random;


public class MSN_ALLY_FACTORY : STG_Unit
{
    float timer;
    float TIME_INTERVAL = 15;
    public int UNIT_MAX = 8;

    public List<STG_Unit> units = new List<STG_Unit>();
    public Vector3? cmd_pos;


    public override void OnGameUpdate()
    {
        base.OnGameUpdate();

        // Destroyed units compare equal to null in Unity, so they are pruned before the cap is
        // checked.
        for (int i = units.Count - 1; i >= 0; i--)
        {
            if (units[i] == null)
                units.RemoveAt(i);
        }

        if (units.Count < UNIT_MAX)
        {
            timer += STG.game_delta_time;
            if (timer > TIME_INTERVAL)
            {
                // Subtracting rather than zeroing keeps any overshoot: a timer of 15.2 carries 0.2
                // into the next cycle.
                timer -= TIME_INTERVAL;
                CreateUnit();
            }
            sp_value = timer;
            sp_value_max = TIME_INTERVAL;
            ani.SetProducing(true);
        }
        else
        {
            ani.SetProducing(false);
            sp_value_max = -1;
        }
    }


    void CreateUnit()
    {
        // The spawn point is a random offset within radius 1 of the factory; guard points use
        // radius 2 around cmd_pos.
        Vector3 pos = transform.position + (Vector3)Random.insideUnitCircle * 1;
        var u = STG.self.CreateUnitFromSD("PLAYER_UNIT_GIFT", pos, Fraction.PLAYER);
        units.Add(u);
        u.EVENT_Die += OnUnitDie;
        if (cmd_pos != null)
        {
            Vector3 pos2 = cmd_pos.Value + (Vector3)Random.insideUnitCircle * 2;
            u.unit_ai.guard_pos = pos2;
        }
    }

    public void OnUnitDie(STG_Unit u)
    {
        units.Remove(u);
    }


    protected override void DoDie()
    {
        base.DoDie();
        foreach (var u in units)
        {
            u.Die(true);
        }
    }
}

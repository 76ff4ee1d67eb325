/*
 * Extends the boss node so that the boss's death shows a dialogue and drops a build unit in with
 * an effect, which then becomes a player core building built with progress. While that building is
 * under construction, do_attack is on and OnUpdate spawns attack monster groups around the node
 * every tick seconds. OnBuildEnd turns the attack off, removes the finished building's collider
 * and reports it to the level data. All tuning values are read from the node's main data in
 * OnPrepare, each with a default.
 */
using System.Collections.Generic;
using UnityEngine;

public class Node_Boss_Build : Node_BossBase
{
    string drop_fx;
    float delay;
    float wait;
    string build_unit;
    float timer;
    float tick;
    float force;
    float full_time;
    public bool do_attack;
    UnitGroup attack_unit_group;

    public override void OnPrepare()
    {
        base.OnPrepare();
        attack_unit_group = new UnitGroup();
        build_unit = sd_node.main.GetAsString("build_unit", "");
        drop_fx = sd_node.main.GetAsString("drop_fx", "U_DROPPOD_L");
        delay = sd_node.main.GetAsFloat("delay", 1);
        wait = sd_node.main.GetAsFloat("wait", 0);
        timer = 0;
        tick = sd_node.main.GetAsFloat("tick", 5);
        force = sd_node.main.GetAsFloat("force", 500);
        do_attack = false;
    }

    protected override void OnBossUnitDie(STG_Unit u)
    {
        base.OnBossUnitDie(u);

        STG.self.ui.dialogue.Show(GlobalLocalization.self.GetLocalizedString(XUI.BUG_BRAIN, "dialogue_place_bomb"));

        // BuildBD is the callback the drop effect runs at the node's world position, after the
        // delay and wait read from node data.
        STG.self.DoUnitCreateFX(STG.toWP(pos), BuildBD, drop_fx, delay, wait);
    }

    protected void BuildBD(Vector2 wpos)
    {
        SD_UNIT.Has(build_unit);
        full_time = SD_UNIT.dic[build_unit].bd_train_time;
        // Attack groups start spawning as soon as construction begins, and they stop only when
        // OnBuildEnd calls EndAttack.
        core_unit = STG.self.BuildCoreBDWithProgress(build_unit, pos, Fraction.PLAYER,  null, OnBuildEnd);
        DoAttack();

    }
    protected void OnBuildEnd(STG_Unit bd)
    {
        core_unit = bd;
        bd.no_collider = true;
        EndAttack();

        (leveldata as LevelData_BUG_Brain).OnBombBuild(this);
    }


    public override void OnComplete(Vector3 wpos)
    {
        base.OnComplete(wpos);
        // After completion the node is also taken out of the level's wave node list.
        leveldata.wave_nodes.Remove(this);
    }
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (do_attack)
        {
            timer += STG.game_delta_time;

            if (timer > tick)
            {
                // Subtracting keeps the leftover time: with tick 5, a frame that pushes timer to
                // 5.3 leaves 0.3, so the next group comes 4.7 seconds later.
                timer -= tick;
                MonsterGenResult mgus= MonsterGenAdvanced.GenMonsterGroupComplex(leveldata, force, GROUP_TYPE.ATK);

                foreach(MonsterGenUnit gen_unit in mgus.units)
                {
                    // Each unit appears about 3.5 node-grid units from the node in a random
                    // direction, plus up to 1 unit of jitter, and then guards a point within 2
                    // units of the node.
                    STG.self.DoUnitCreateFX(STG.toWP(pos + UnityEngine.Random.insideUnitCircle.normalized * 3.5f + UnityEngine.Random.insideUnitCircle),
                        (Vector2 wpos) =>
                        {
                            STG_Unit new_unit = MonsterGenAdvanced.CreateUnit(wpos, gen_unit);
                            new_unit.unit_ai.guard_pos = STG.toWP(pos + UnityEngine.Random.insideUnitCircle * 2);
                            new_unit.move.MoveTo(new_unit.unit_ai.guard_pos);
                            attack_unit_group.AddUnit(new_unit);
                        }, "U_CLIMB_OUT_BUG_S");
                }
            }
        }
    }

    public void DoAttack()
    {
        if (do_attack == false)
        {
            Debug.Log($"开始进攻目标{this}");
            do_attack = true;
        }
    }

    public void EndAttack()
    {
        // The timer is reset even when no attack is running, so a later DoAttack always waits a
        // full tick before the first group.
        timer = 0;
        if (do_attack)
        {
            Debug.Log($"结束进攻目标{this}");
            do_attack = false;
        }
    }
}

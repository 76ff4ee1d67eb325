using System.Linq;
using UnityEngine;
using Xunit;

// Job: the LAVA chapter (paid) and its five special levels, each from CPMENU to its result.
public class LavaLevelTests : GameTest
{
    static CPScript Cp => GlobalObject.self.cur_compaign;
    static LevelData Level => STG.level_data;

    // Level n of a Lava campaign bought through the game's buy flow (the store's test approval), the
    // levels before it cleared as CPScript clears them; its map icon, info, LOADING, then STG to START,
    // where the game's clock is set to run ten times as fast. The level's class and its bar
    // (UI_LEVEL_SP_2_<n>) are the ones given.
    static TBar EnterLevel<TLevel, TBar>(int n) where TLevel : LevelData where TBar : UI_LEVEL_SP_UI
    {
        BuyChapterAndStart("Lava");
        Assert.Equal("LAVA", Cp.cp_logic.sd_chapter.name);
        for (int i = 1; i < n; i++) Cp.CompleteLevel(Cp.cp_logic.GetNextLevel());
        GlobalObject.self.Save_CP();
        Cp.Continue();
        Engine.Run(5);
        GameTest.EnterLevel(n);
        Engine.Run(100); // the HUD back after the intro
        STG.game_time_scale = 10;
        Assert.IsType<TLevel>(Level);
        return Assert.IsType<TBar>(Level.sp_ui);
    }

    // The end screen with the result, its Continue, and the map taking the result.
    static void BackToMap(STG_CP_STATE result)
    {
        RunUntil(() => STG.self.pause_elements.Contains("GAME_END"), 900);
        Assert.Equal(result, Cp.state);
        Play("call UI_STG_GAMEEND.Btn_Continue");
        RunUntil(() => CPMENU.self != null, 10);
        Assert.Equal(result, Cp.state);
    }

    static void Kill(STG_Unit u) => u.OnDam(100000, false, null, Level.player_base);

    [Fact]
    public void Crystal_level_is_won_when_every_marked_crystal_is_broken()
    {
        var bar = EnterLevel<LevelData_LAVA_Crystal, UI_LEVEL_SP_2_1>(1);
        Assert.True(bar.gameObject.activeInHierarchy);
        Assert.Equal(new[] { true, true, true, false, false }, bar.list_msp.Select(m => m.gameObject.activeSelf));
        var crystals = Level.target_nodes.ToArray();

        Kill(crystals[0].core_unit);
        Engine.Run(90);
        Assert.Equal(new[] { 1, 0, 0 }, bar.list_msp.Take(3).Select(m => m.ind));
        Assert.Equal(1f / 3, Level.main_mission_progress, 3);
        Kill(crystals[1].core_unit);
        Engine.Run(90);
        Assert.Equal(GameState.START, STG.self.game_state); // one left
        Kill(crystals[2].core_unit);
        BackToMap(STG_CP_STATE.LEVEL_WIN);
    }

    [Fact]
    public void Mining_race_levies_take_the_metal_the_base_pays_what_is_lacking_and_the_last_levy_wins()
    {
        var bar = EnterLevel<LevelData_LAVA_Mining_Race, UI_LEVEL_SP_2_2>(2);
        var take = Level.GetLogic("METAL_TAKE");
        Assert.True(bar.gameObject.activeInHierarchy);
        Assert.EndsWith("/200", bar.txt_metal.text);

        // Each levy takes what the stock holds and the base pays the rest with its hit points.
        float ghp = STG.self.ghp, paid_by_base = 0;
        foreach (var (n, levy) in new[] { (1, 200f), (2, 400f), (3, 600f) })
        {
            RunUntil(() => take.bb_list.Last().timer < 0.5f, 700);
            float metal = STG.self.metal;
            RunUntil(() => take.bb_ind == n, 100);
            paid_by_base += Mathf.Max(0, levy - metal);
            Assert.Equal(Mathf.Max(0, metal - levy), STG.self.metal, 1);
            Assert.Equal(ghp - paid_by_base, STG.self.ghp, 1);
        }
        Assert.True(paid_by_base > 0);
        float left = STG.self.ghp;
        BackToMap(STG_CP_STATE.LEVEL_WIN);
        Assert.Equal((int)left, Cp.ghp_cur); // the campaign keeps what the base has left
    }

    [Fact]
    public void Escort_level_is_won_when_the_train_leaves_its_last_station()
    {
        var bar = EnterLevel<LevelData_LAVA_Escort, UI_LEVEL_SP_2_3>(3);
        Assert.False(bar.gameObject.activeInHierarchy);
        RunUntil(() => bar.gameObject.activeInHierarchy, 120);
        var escort = Level.GetLogic("LAVA_ESCORT").GetLevelBehaviour<BB_Escort>();
        Assert.Equal(new[] { "NODE_1", "NODE_2", "NODE_3", "NODE_4", "NODE_5" }, escort.path);

        // The train stops at its first station and waits for the next order's countdown.
        RunUntil(() => !escort.escort_wave.moving, 200);
        Assert.Equal(1, bar.mc_icon.ind);
        Assert.Matches("^00:[0-5][0-9]$", bar.txt_timer.text);
        RunUntil(() => escort.escort_wave.moving, 400);
        Assert.Equal(0, bar.mc_icon.ind);
        RunUntil(() => !escort.escort_wave.moving, 200);
        Assert.Equal(GameState.START, STG.self.game_state);
        BackToMap(STG_CP_STATE.LEVEL_WIN);
    }

    [Fact]
    public void Cooler_machine_level_is_won_when_the_machine_is_charged_and_a_wave_is_beaten()
    {
        var bar = EnterLevel<LevelData_LAVA_Cooler_Machine, UI_LEVEL_SP_2_4>(4);
        var cooler = Level.GetLogic("LAVA_COOLER").GetLevelBehaviour<BB_CoolerMachine>();
        Assert.True(bar.gameObject.activeInHierarchy);

        // The first wave comes while the machine charges; beaten, it does not win alone.
        RunUntil(() => STG.self.bosses.waves.Count > 0, 600);
        Assert.InRange(bar.img_bar.fillAmount, 0.2f, 0.6f);
        Assert.Equal(ConstData.ToPercentageString(bar.img_bar.fillAmount), bar.txt_des.text);
        foreach (var u in STG.self.bosses.waves[0].unit_group.units.ToArray()) Kill(u);
        RunUntil(() => STG.self.bosses.waves.Count == 0, 200);
        Assert.False(cooler.tobedel);
        Assert.Equal(GameState.START, STG.self.game_state);
        // Charged, it wins.
        RunUntil(() => cooler.tobedel, 600);
        Assert.Equal("100%", bar.txt_des.text);
        BackToMap(STG_CP_STATE.LEVEL_WIN);
    }

    [Fact]
    public void Death_wave_level_breaking_a_crystal_restarts_the_wave_and_the_main_target_wins()
    {
        var bar = EnterLevel<LevelData_LAVA_Death_Wave, UI_LEVEL_SP_2_5>(5);
        var wave = Level.GetLogic("DEATH_WAVE");
        var ring = wave.GetLevelBehaviour<BB_AttackWP_RING>();
        Assert.True(bar.gameObject.activeInHierarchy);
        Engine.Run(120);
        Assert.Equal((1 - ring.timer / ring.time_prepare).ToString("0.00"), bar.bar_progress.fillAmount.ToString("0.00"));
        Assert.NotEqual("0%", bar.txt.text);

        Kill(Level.nodes.First(n => n.sd_node.name == "LAVA_CRYSTAL_NODE").core_unit);
        Engine.Run(12);
        var ring2 = wave.GetLevelBehaviour<BB_AttackWP_RING>();
        Assert.True(ring.tobedel);
        Assert.NotSame(ring, ring2);
        Assert.True(ring2.timer > ring.timer);
        Assert.Equal(1f / 3, Level.main_mission_progress, 3);

        var level = Level;
        Kill(level.target_nodes[0].core_unit);
        BackToMap(STG_CP_STATE.LEVEL_WIN);
        Assert.Equal(1, level.main_mission_progress);
    }
}

/*
 * Plays each of the MACHINE chapter's five special levels on a bought campaign. EnterLevel buys
 * the chapter through BuyChapterAndStart, clears the earlier levels in code, reloads CPMENU when
 * any were cleared, and walks the base class's level entry until STG's input is on. The helpers
 * then kill target nodes with one huge hit, wait for the bar and mission progress to follow, and
 * press the end screen back to the map. Waits on countdowns and waves pass a time_scale to
 * RunUntil, which puts the clock back to 1 afterwards.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the MACHINE chapter (paid): its buy prompt, and each of its five special levels from CPMENU
// through LOADING, its bar, its own rule and its end back on CPMENU.
public class MachineLevelTests : GameTest
{
    /// <summary>
    /// Read anew on each use, so it always shows the engine's current campaign.
    /// </summary>
    static CPScript Cp => GlobalObject.self.cur_compaign;

    // Bought through the game's own flow (the store approves at the test's call), the Machine campaign
    // with HARDCORE, its first n-1 levels cleared, then level n through LOADING until its intro ends.
    static LevelData EnterLevel(int n, string name)
    {
        BuyChapterAndStart("Machine");
        Assert.Equal("MACHINE", Cp.cp_logic.sd_chapter.name);
        // For level 1 the map from the buy flow is already up; otherwise the clears are saved and
        // CPMENU is loaded again so it shows them.
        if (n > 1)
        {
            for (int i = 1; i < n; i++) Cp.CompleteLevel(Cp.cp_logic.GetNextLevel());
            GlobalObject.self.Save_CP();
            SceneManager.LoadScene("CPMENU");
        }
        Engine.Run(5);
        GameTest.EnterLevel(n);
        // Input being enabled marks the intro's end; the level's bar must be active by then.
        RunUntil(() => STG.self.input.enabled, 1200);
        var ld = STG.level_data;
        Assert.Equal(name, ld.sd_level.name);
        Assert.True(ld.sp_ui.gameObject.activeInHierarchy);
        return ld;
    }

    /// <summary>
    /// A single 1e6 hit credited to the player's base.
    /// </summary>
    static void Kill(MapNode node) => node.core_unit.OnDam(1e6f, false, null, STG.level_data.player_base);

    // The first of three targets falls: its node is cleared, the bar updated, a third of the mission done.
    static void FirstTargetFalls(LevelData ld, MapNode node)
    {
        Kill(node);
        // Up to 120 frames for the node to leave target_nodes, then one more step for the bar and
        // progress; one of three down gives 1/3.
        RunUntil(() => !ld.target_nodes.Contains(node), 120);
        Engine.Step();
        Assert.Equal(1 / 3f, ld.main_mission_progress, 3);
    }

    // The win's dialogue, the end screen's Continue, back on CPMENU with the level won.
    static void WinsAndReturnsToTheMap(LevelData ld)
    {
        // Waits for both the ENDING state and the end screen being shown before pressing its
        // Continue.
        RunUntil(() => STG.self.game_state == GameState.ENDING && STG.self.ui.game_end.gameObject.activeInHierarchy, 900);
        Play("call UI_STG_GAMEEND.Btn_Continue");
        RunUntil(() => CPMENU.self != null, 10);
        Assert.Equal(STG_CP_STATE.LEVEL_WIN, Cp.state);
        // The map's current level must still be the one just played.
        Assert.Equal(ld.sd_level.name, Cp.cp_logic.cur_level.sd_level.name);
    }

    // The targets left fall, and the level is won.
    static void RestFallAndTheLevelIsWon(LevelData ld)
    {
        // A copy is walked, since target_nodes drops fallen nodes.
        foreach (var node in ld.target_nodes.ToArray()) Kill(node);
        WinsAndReturnsToTheMap(ld);
    }

    [Fact]
    public void Solar_farm_each_array_destroyed_pushes_the_laser_back_it_fires_on_the_base_and_the_last_array_wins()
    {
        var ld = EnterLevel(1, "MACHINE_SOLAR_FARM");
        var bar = Assert.IsType<UI_LEVEL_SP_3_1>(ld.sp_ui);
        var laser = ld.logics.Single().bb_list.OfType<BB_SolarFarm>().Single();
        Assert.EndsWith("3", bar.txt_des.text);
        // At ten times speed until the laser has counted 90 below its prepare time, so a push back
        // is measurable.
        RunUntil(() => laser.timer < laser.time_prepare - 90, 600, 10);

        float countdown = laser.timer;
        FirstTargetFalls(ld, ld.target_nodes[0]);
        // A fallen array pushes the timer back: from a countdown of 100 it must land between 155
        // and 160, the range allowing for frames spent while the node clears.
        Assert.InRange(laser.timer, countdown + 55, countdown + 60);
        // The description ends with the targets left: 3 at the start, 2 now.
        Assert.EndsWith("2", bar.txt_des.text);

        float ghp = STG.self.ghp;
        // Past zero the laser fires; 30 frames later the bar is full and the base has lost over
        // 300.
        RunUntil(() => laser.timer < 0, 3000, 10);
        Engine.Run(30);
        Assert.Equal(1f, bar.img_bar.fillAmount);
        Assert.True(ghp - STG.self.ghp > 300); // the laser's blow (400, less the base's defense)

        RestFallAndTheLevelIsWon(ld);
    }

    [Fact]
    public void Missile_factories_send_a_missile_with_each_wave_and_a_fallen_factory_stops_its_spawn()
    {
        var ld = EnterLevel(2, "MACHINE_MISSLE");
        var bar = Assert.IsType<UI_LEVEL_SP_3_2>(ld.sp_ui);
        RunUntil(() => bar.img_bar.fillAmount > 0.5f, 600, 10);
        RunUntil(() => STG.self.bosses.waves.Count > 0, 600, 10);
        // Once the bar is past half and a wave exists, that single wave must carry a
        // MACHINE_MISSLE unit.
        Assert.Contains(STG.self.bosses.waves.Single().unit_group.units, u => u.sd.name == "MACHINE_MISSLE");

        var factory = ld.target_nodes[0];
        // The factory's spawn is the single next position linked from the factory's position in
        // dic_pos_node.
        var spawn = ld.GetNodeById(ld.dic_pos_node[factory.pos].next_pos.Single().node_id);
        Assert.Contains(spawn, ld.wave_nodes);
        FirstTargetFalls(ld, factory);
        // The fallen factory's spawn leaves wave_nodes and two remain.
        Assert.DoesNotContain(spawn, ld.wave_nodes);
        Assert.Equal(2, ld.wave_nodes.Count);
        Assert.Equal(new[] { 1, 0, 0 }, bar.list_msp.Select(m => m.ind));

        RestFallAndTheLevelIsWon(ld);
    }

    [Fact]
    public void Rails_a_destroyed_rail_is_marked_dead_one_that_arrives_hurts_the_base_and_the_last_one_done_wins()
    {
        var ld = EnterLevel(3, "MACHINE_RAIL");
        var bar = Assert.IsType<UI_LEVEL_SP_3_3>(ld.sp_ui);
        // Only the first three of seven slots are shown.
        Assert.Equal(new[] { true, true, true, false, false, false, false }, bar.list_msp.Select(m => m.gameObject.activeSelf));
        // Reads the first three slot icons: 0 before a rail's end, 1 after the first rail is
        // destroyed and after the last wave is killed, 2 after a rail arrives.
        int[] Slots() => bar.list_msp.Take(3).Select(m => m.ind).ToArray();

        RunUntil(() => STG.self.bosses.waves.Count == 1, 600, 10);
        // The cast fails the test if the wave is not an escort wave.
        var rail = (AttackWave_ESCORT)STG.self.bosses.waves.Single();
        Assert.Equal("MACHINE_RAIL_TRAIN", rail.target.sd.name);
        Assert.Equal("ROAD1", rail.node_path[0]);
        // The train itself is destroyed, not its guards.
        rail.target.OnDam(1e6f, false, null, ld.player_base);
        RunUntil(() => !STG.self.bosses.waves.Contains(rail), 120);
        Assert.Equal(new[] { 1, 0, 0 }, Slots());

        RunUntil(() => STG.self.bosses.waves.Count == 1, 600, 10);
        var arriving = STG.self.bosses.waves.Single();
        float ghp = STG.self.ghp;
        // Left alone, this train runs its path to the end.
        RunUntil(() => !STG.self.bosses.waves.Contains(arriving), 2000);
        Assert.True(ghp - STG.self.ghp >= 300); // the rail's blow, beside its guards' shots
        Assert.Equal(new[] { 1, 2, 0 }, Slots());

        RunUntil(() => STG.self.bosses.waves.Count == 1, 600, 10);
        var last = STG.self.bosses.waves.Single();
        // Every unit of the last wave is killed, and its slot then reads 1 like the first rail.
        foreach (var u in last.unit_group.units.ToArray()) u.OnDam(1e6f, false, null, ld.player_base);
        RunUntil(() => !STG.self.bosses.waves.Contains(last), 120);
        Assert.Equal(new[] { 1, 2, 1 }, Slots());
        WinsAndReturnsToTheMap(ld);
    }

    [Fact]
    public void Control_points_held_raise_control_lost_ones_lower_it_and_full_control_wins_at_the_space_elevator()
    {
        var ld = (LevelData_MACHINE_Control_Point)EnterLevel(4, "MACHINE_CONTROL_POINT");
        var bar = Assert.IsType<UI_LEVEL_SP_3_4>(ld.sp_ui);
        var control = ld.logics.Single().bb_list.OfType<BB_ControlPoint>().Single();
        // Four defense nodes with rising enemy force multipliers.
        Assert.Equal(new[] { 1.25f, 1.5f, 2f, 2.5f }, ld.def_nodes.Select(n => n.enemy_force_mul));
        float start = control.player_progress;
        Engine.Run(60);
        // Progress falls while the enemy holds every point, and the bar's fill mirrors it exactly.
        Assert.True(control.player_progress < start);
        Assert.Equal(control.player_progress, bar.img_bar.fillAmount);
        Assert.Equal(0, bar.flag.ind); // the enemy holds all four

        foreach (var node in ld.def_nodes.Take(3)) Kill(node);
        Engine.Run(60);
        // Three taken: the first three slots read 0 and the enemy's last one reads 1.
        Assert.Equal(new[] { 0, 0, 0, 1 }, bar.list_msp.Select(m => m.ind));
        Assert.Equal(2, bar.flag.ind); // the player holds two more
        float held = control.player_progress;
        Engine.Run(60);
        Assert.True(control.player_progress > held);

        Kill(ld.def_nodes[3]);
        // The fourth gives full control, the control behaviour is deleted and the space elevator
        // actor appears.
        RunUntil(() => control.tobedel, 300);
        Assert.Equal(1f, ld.main_mission_progress);
        Assert.NotNull(STG.self.map_deco.GetActor("SPACE_ELEVATOR"));
        WinsAndReturnsToTheMap(ld);
    }

    [Fact]
    public void Nuke_a_fallen_silo_cancels_the_launch_the_countdown_ends_in_a_strike_and_the_last_silo_ends_the_chapter()
    {
        var ld = EnterLevel(5, "MACHINE_NUKE");
        var bar = Assert.IsType<UI_LEVEL_SP_3_5>(ld.sp_ui);
        var logic = ld.logics.Single();
        var launch = logic.bb_list.OfType<BB_Nuke>().Single();
        Assert.Equal(5, ld.target_nodes.Count);
        // The bar's timer text is the launch timer formatted by GetTimeString.
        Assert.Equal(ConstData.GetTimeString(launch.timer), bar.txt_timer.text);

        Kill(ld.target_nodes[0]);
        // A fallen silo deletes the current launch; a new BB_Nuke follows.
        RunUntil(() => launch.tobedel, 120);
        RunUntil(() => logic.bb_list.OfType<BB_Nuke>().Any(b => !b.tobedel), 120);
        var next = logic.bb_list.OfType<BB_Nuke>().Single(b => !b.tobedel);
        // The new launch starts within 2 of its prepare time, and the first slot reads 2.
        Assert.True(next.timer > next.time_prepare - 2);
        Assert.Equal(new[] { 2, 0, 0, 0, 0 }, bar.list_msp.Select(m => m.ind));

        float ghp = STG.self.ghp;
        // At ten times speed until the base has lost over 300 to the strike; that launch is then
        // deleted.
        RunUntil(() => STG.self.ghp < ghp - 300, 1800, 10);
        Assert.True(next.tobedel);

        RestFallAndTheLevelIsWon(ld);
        // 185 frames for the result screen, then btn_next; with no rewards left the campaign
        // reaches CP_WIN and the chapter is marked completed.
        Engine.Run(185);
        Play("click btn_next");
        Engine.Run(90);
        Assert.Equal(STG_CP_STATE.CP_WIN, Cp.state);
        Assert.True(GlobalObject.self.AcquireData_CHAPTER("MACHINE").completed);
    }
}

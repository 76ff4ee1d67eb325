/*
 * Plays the ALL_RANDOM chapter and the level behaviours it uses, both through the campaign screens
 * and by starting single stages directly. Cp and Logic read the current campaign and cast its
 * chapter logic, so they hold only while that chapter is loaded. StartStage builds one level on
 * the test campaign, loads STG and waits until the game has started and takes input. Running
 * returns the newest behaviour in a named level logic that is not marked for deletion, and
 * RunUntilBehaviour speeds up game time tenfold until that behaviour has the wanted type. The
 * tests then deal damage directly with OnDam and wait on timers, bars, base health and campaign
 * state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: the RANDOM chapter (ALL_RANDOM: ChapterLogic_RANDOM, its levels on generated maps) and the level
// behaviours its levels and Barren's defense level run.
public class RandomChapterTests : GameTest
{
    static CPScript Cp => GlobalObject.self.cur_compaign;
    /// <summary>
    /// The cast throws if the current campaign runs any other chapter logic.
    /// </summary>
    static ChapterLogic_RANDOM Logic => (ChapterLogic_RANDOM)Cp.cp_logic;
    /// <summary>
    /// Expected texts come from localization, so the asserts hold whatever the strings are.
    /// </summary>
    static string Text(string cate, string key) => GlobalLocalization.self.GetLocalizedString(cate, key);

    // A level's stage as the code's own test start builds one (CPMENU.TestMap): its data on the test
    // campaign, STG, then the intro played out.
    static LevelData StartStage(string level, string stage = "BARREN")
    {
        GlobalObject.self.StartWithConfig(GameStartConfig.GetTestConfig());
        var cp = new CPScript().InitAsTest();
        GlobalObject.self.cur_compaign = cp;
        var ld = SDBase<SD_Level>.dic[level].GenLevelDataObj();
        ld.cpscript = cp;
        // The difficulty comes from the test campaign, and the map may be flipped at random.
        ld.Create(level, SDBase<SD_Stage>.dic[stage], 0, cp.diff_ind, MapFlipStrategy.RANDOM);
        STG.level_data = ld;
        SceneManager.LoadScene("STG");
        // Up to 1500 frames for the intro to play out, until input is enabled in the START state.
        RunUntil(() => STG.self != null && STG.self.game_state == GameState.START && STG.self.input.enabled, 1500);
        return ld;
    }

    /// <summary>
    /// Behaviours marked tobedel are skipped, so the result is the last live one. It is null when
    /// the logic is absent or has no live behaviour.
    /// </summary>
    static LevelBehaviour Running(LevelData ld, string logic) => ld.GetLogic(logic)?.bb_list.LastOrDefault(b => !b.tobedel);

    // Game time runs 10 times faster until the behaviour running in the logic is of type T.
    static T RunUntilBehaviour<T>(LevelData ld, string logic, int max = 1500) where T : LevelBehaviour
    {
        // The scale stays at 10 after this returns, so later waits in the same test also run fast
        // unless it is set back, as the acid fog test does.
        STG.game_time_scale = 10;
        RunUntil(() => Running(ld, logic) is T, max);
        return (T)Running(ld, logic);
    }

    [Fact]
    public void Random_chapter_bought_at_its_gate_offers_four_choices_plays_one_on_a_generated_map_and_offers_new_ones()
    {
        BuyChapterAndStart("All random");
        Engine.Run(5);

        // Two NORMAL choices, one EASY with a good modifier, one HARD with a bad one, each rewarded.
        var choices = Logic.random_levels.ToList();
        // A choice with no modifier joins to an empty string, so the expected order is the two
        // plain choices, then GOOD, then BAD.
        Assert.Equal(new[] { "", "", "GOOD", "BAD" }, choices.Select(l => string.Join(",", l.mutation_terms.Select(m => m.sd_mutation.type))));
        Assert.All(choices, l => Assert.NotNull(l.level_reward));
        Assert.Equal(4, CPMENU.self.level_selector_chapter.chapter_renderer.level_icons.Count);
        // The icons carry a 1-based suffix, so the last choice on a generated (RD) map at index rd
        // is clicked as rd + 1.
        int rd = choices.FindLastIndex(l => l.sd_level.map == "RD");
        Play("click LEVEL_ICON(Clone)#" + (rd + 1));
        Assert.Equal(choices, CPMENU.self.panel_levelinfo.leveldatas);
        Assert.Contains("txt_stage_name: " + choices[rd].sd_level.display_name, Program.Screen_());

        Play("call UI_CP_LevelInfo.OnBtn_Start");
        RunUntil(() => SCENE_Loading.self != null && SCENE_Loading.self.btn_continue.gameObject.activeInHierarchy, 400);
        Play("click btn_continue");
        RunUntil(() => STG.self != null && STG.self.game_state == GameState.START && STG.self.input.enabled, 1500);
        var ld = STG.level_data;
        Assert.Same(choices[rd], ld);
        // The map name must survive a round trip through int: "1234" passes, while a name with
        // letters or leading zeros would not.
        Assert.Equal(ld.map_name, int.Parse(ld.map_name).ToString()); // the generator's seed
        Assert.True(ld.map_design.points.Count >= 14 && STG.self.map_manager.dic_tiles.Count > 100);
        Assert.Equal(2, ld.nodes.Count(n => n is Node_Reward)); // the random chapter's two reward nodes
        // Iterating a copy keeps the loop valid if killing a target changes the list.
        foreach (var node in ld.target_nodes.ToArray())
            node.core_unit.OnDam(100000, false, null, ld.player_base);
        RunUntil(() => Cp.state == STG_CP_STATE.LEVEL_WIN && STG.self.ui.game_end.gameObject.activeInHierarchy, 600);

        Play("call UI_STG_GAMEEND.Btn_Continue");
        RunUntil(() => CPMENU.self != null, 10);
        // 185 frames let CPMENU finish coming in before btn_next is clicked.
        Engine.Run(185);
        Play("click btn_next");
        // Each round waits 65 frames and clicks whichever reward button is on screen, for at most
        // four rounds, until the state leaves LEVEL_WIN.
        for (int i = 0; i < 4 && Cp.state == STG_CP_STATE.LEVEL_WIN; i++) // the level's reward, a pick or a notice
        {
            Engine.Run(65);
            var screen = Program.Screen_();
            if (screen.Contains("button btn_sel")) Play("click btn_sel");
            if (screen.Contains("button btn_confirm")) Play("click btn_confirm");
        }
        Assert.Equal(STG_CP_STATE.NORMAL, Cp.state);
        Assert.Equal(1, Logic.level_completed);
        // Only the completed level is in levels, and the four choices are replaced by four new
        // ones without it.
        Assert.Equal(LevelDataState.COMPLETED, Assert.Single(Logic.levels).state);
        Assert.Equal(4, Logic.random_levels.Count);
        Assert.DoesNotContain(ld, Logic.random_levels);
        Assert.Equal(4, CPMENU.self.level_selector_chapter.chapter_renderer.level_icons.Count);

        // The campaign goes on after a restart with the same choices.
        var names = Logic.random_levels.Select(l => l.sd_level.name + l.map_name).ToList();
        Restart();
        // The GooglePlay config starts from the save just written instead of a test campaign.
        var cfg = GameStartConfig.GenWithChannel(TARGET_CHANNEL.GooglePlay);
        GlobalObject.self.StartWithConfig(cfg);
        SceneManager.LoadScene("CPMENU");
        Engine.Run(5);
        Assert.Equal(names, Logic.random_levels.Select(l => l.sd_level.name + l.map_name));
        Assert.Equal(1, Logic.level_completed);
    }

    [Fact]
    public void Random_chapter_adds_a_bad_modifier_from_phase_one_ends_on_a_single_boss_and_completes_at_seven()
    {
        GlobalObject.self.StartWithConfig(GameStartConfig.GetTestConfig());
        var cp = new CPScript();
        // Difficulty index 2 is used; the expected modifier lists below are for that setting.
        cp.Init(SDBase<SD_Hero>.dic["HARDCORE"], SDBase<SD_Chapter>.dic["ALL_RANDOM"], 2);
        GlobalObject.self.cur_compaign = cp;
        void Clear(int completed)
        {
            // The count is set one below its target so that completing the next level lands on it:
            // Clear(4) sets 3, and the completion makes it 4.
            Logic.level_completed = completed - 1;
            var next = Logic.GetNextLevel();
            Logic.OnLevelStart(next);
            cp.CompleteLevel(next);
        }

        Clear(4); // phase 1: a bad modifier on every choice, and one more for the hardest difficulty
        Assert.Equal(new[] { "BAD,BAD", "BAD,BAD", "GOOD,BAD,BAD", "BAD,BAD,BAD" },
            Logic.random_levels.Select(l => string.Join(",", l.mutation_terms.Select(m => m.sd_mutation.type))));
        // No modifier appears twice within one choice.
        Assert.All(Logic.random_levels, l => Assert.Equal(l.mutation_terms.Count, l.mutation_terms.Select(m => m.sd_mutation).Distinct().Count()));

        Clear(6); // phase 2: one boss level, no reward
        var boss = Assert.Single(Logic.random_levels);
        Assert.True(boss.sd_level.is_boss);
        Assert.Null(boss.level_reward);
        Assert.Equal(new[] { "BAD", "BAD" }, boss.mutation_terms.Select(m => m.sd_mutation.type.ToString()));

        Clear(7);
        Assert.Equal(STG_CP_STATE.CP_WIN, cp.state);
        Assert.Empty(Logic.random_levels);
        // After the chapter is won there is neither a choice nor a next level.
        Assert.Null(Logic.GetNextLevel());
    }

    [Fact]
    public void Death_ring_fills_its_bar_then_the_target_fires_at_the_base_and_charges_again()
    {
        var ld = StartStage("RANDOM_RING_RD", "LAVA");
        var bar = Assert.IsType<UI_LEVEL_SP_2_5>(ld.sp_ui);
        var ring = RunUntilBehaviour<BB_AttackWP_RING>(ld, "RANDOM_DEATH_RING");
        RunUntil(() => ring.timer < ring.time_prepare / 2, 400);
        // Halfway through the ring's preparation the bar is between 0.5 and 0.55, so it fills with
        // the time spent preparing.
        Assert.InRange(bar.bar_progress.fillAmount, 0.5f, 0.55f);
        Assert.Contains(Text("LAVA_DEATH", "name_death_ring"), Program.Screen_());

        float ghp = STG.self.ghp;
        RunUntil(() => ring.tobedel, 400);
        // Once the ring is done, the bar is full.
        Assert.Equal(1, bar.bar_progress.fillAmount);
        RunUntil(() => STG.self.ghp < ghp, 60); // the target's special attack hits the base
        // Within 10 frames a new ring behaviour, a different object, is running in the same logic.
        Assert.NotSame(ring, RunUntilBehaviour<BB_AttackWP_RING>(ld, "RANDOM_DEATH_RING", 10));
    }

    [Fact]
    public void Sleeping_boss_wakes_on_time_then_its_core_fires_at_a_building()
    {
        var ld = StartStage("RANDOM_BOSS_1");
        var boss = ld.GetNodeByBossInd(1);
        Assert.Same(ld.target_nodes.Single(), boss); // the map's BOSS_1
        var core = boss.core_unit;
        // While the boss sleeps, the active-boss behaviour is the one running, so the cast is
        // direct.
        var active = (BB_ActiveBoss)Running(ld, "RANDOM_BOSS_ACTIVE");
        // The core keeps the egg look until it wakes.
        Assert.Equal("BOSS_BUG_EGG", core.ani.res.name);
        Assert.Contains(Text("LEVEL_ACTION", "text_target_sleep"), Program.Screen_());

        var nuke = RunUntilBehaviour<BB_AttackWP_CORE_NUKE>(ld, "RANDOM_BOSS_NUKE");
        Assert.True(active.tobedel);
        Assert.NotEqual("BOSS_BUG_EGG", core.ani.res.name);
        Assert.Same(core, ld.GetLogic("RANDOM_BOSS_NUKE").unit);
        Assert.Same(boss, nuke.attack_source_node);
        RunUntil(() => nuke.attack_target != null, 100);
        // The core's sp_value equals the elapsed preparation time to 3 decimals: with time_prepare
        // 10 and timer 4, it is 6.
        Assert.Equal(nuke.time_prepare - nuke.timer, core.sp_value, 3); // its charge bar
        var target = nuke.attack_target;
        float hp = target.cur_hp;
        RunUntil(() => target.cur_hp < hp, 260);
    }

    [Fact]
    public void Acid_fog_rises_to_its_penalty_and_killing_the_marked_elite_of_a_wave_pushes_it_back()
    {
        var ld = StartStage("RANDOM_ACID_RD", "MACHINE");
        Assert.IsType<BB_AcidFog>(Running(ld, "RANDOM_ACID_FOG"));
        Assert.IsType<BB_None>(Running(ld, "RANDOM_WAVE_UNIT"));
        RunUntilBehaviour<BB_AttackWave_Unit>(ld, "RANDOM_WAVE_UNIT");
        // played_time between 30 and 40 shows that BB_None held the waves back for about that long
        // before the wave behaviour took over.
        Assert.InRange(STG.self.played_time, 30, 40); // None held the waves back for its time
        RunUntil(() => STG.self.bosses.waves.Count == 1, 400);
        // Single also requires exactly one elite in the first wave.
        var elite = STG.self.bosses.waves[0].unit_group.units.Single(u => u.sd.name == "T_BUG_MELEE_ELITE");
        Assert.Contains(Text("STG", "RANDOM_MARK_ELITE"), Program.Screen_());

        // The penalty is active while a live RANDOM_ACID_FOG effect exists.
        bool Penalty() => STG.self.effect_host.effects.Any(e => e.sd.name == "RANDOM_ACID_FOG" && !e.tobedel);
        RunUntil(Penalty, 3000);
        Assert.Contains(Text("LEVEL_ACTION", "text_danger_acid_fog"), Program.Screen_());
        // Time runs at normal speed again so the base loss is read without frames racing ahead.
        STG.game_time_scale = 1;
        float ghp = STG.self.ghp;
        var hero = STG.self.hero_unit;
        bool killed = false;
        for (int i = 0; i < 200 && !killed; i++) killed = hero.OnDam(100000, false, null, elite); // each hit takes one shield point
        Assert.True(killed); // a unit lost under the full fog costs the base
        // Losing one unit under the full fog costs the base 20, checked to 3 decimals.
        Assert.Equal(ghp - 20, STG.self.ghp, 3);

        // Killing the marked elite removes the fog penalty within 2 frames.
        elite.OnDam(100000, false, null, ld.player_base);
        Engine.Run(2);
        Assert.False(Penalty());
    }

    [Fact]
    public void Defense_bar_follows_each_wave_the_second_comes_from_every_spawn_and_beating_them_wins()
    {
        var ld = StartStage("BARREN_DEFENSE_1");
        var bar = Assert.IsType<UI_LEVEL_SP_DEF>(ld.sp_ui);
        var first = RunUntilBehaviour<BB_AttackWaveBar>(ld, "WAVE_DEFENSE");
        // Index 1 is the bar's attack look while a wave is preparing.
        Assert.Equal(1, bar.msp_bar.ind); // the attack look
        RunUntil(() => first.timer < first.time_prepare / 2, 200);
        Assert.InRange(bar.img_bar.fillAmount, 0.5f, 0.55f);
        Assert.StartsWith(Text("DEFENSE", "hint_attackwave"), bar.txt_des.text);
        RunUntil(() => first.tobedel, 200);
        // When the first wave is out, the bar is full and the text switches to the defending hint.
        Assert.Equal((1f, Text("DEFENSE", "hint_defending")), (bar.img_bar.fillAmount, bar.txt_des.text));

        var logic = ld.GetLogic("WAVE_DEFENSE");
        // The second attack runs two wave bars at once.
        RunUntil(() => logic.bb_list.Count(b => b is BB_AttackWaveBar && !b.tobedel) == 2, 800);
        var pair = logic.bb_list.Where(b => b is BB_AttackWaveBar && !b.tobedel).ToList();
        // The two bars come from exactly the level's wave nodes, so each spawn sends one.
        Assert.True(ld.wave_nodes.ToHashSet().SetEquals(pair.Select(b => b.attack_source_node)));

        // The logic leaves the level's list once its last wave is out; killing every unit left
        // then wins the level.
        RunUntil(() => !ld.logics.Contains(logic), 1500); // the last wave is out
        foreach (var wave in STG.self.bosses.waves)
            foreach (var u in wave.unit_group.units.ToArray())
                u.OnDam(100000, false, null, ld.player_base);
        RunUntil(() => Cp.state == STG_CP_STATE.LEVEL_WIN, 600);
    }
}

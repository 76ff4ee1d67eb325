/*
 * These tests play the STG scene headless. StartTestStage loads STG without level data and steps
 * to START. Tests then create units with CreateUnitFromSD near player_base_pos, cast or place
 * commands, or act through Play strings. They read hit points, metal, fog, camera position or the
 * active scene. Logged hooks Application.logMessageReceived around a Play so a test can assert on
 * log lines, and Button finds a command's bottom-bar button.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Job: play a stage (STG).
public class StageTests : GameTest
{
    // STG with no level data: the test config and level BUG_ASSAULT, as its Awake says; run to START.
    static void StartTestStage()
    {
        SceneManager.LoadScene("STG");
        // One step first so that STG.self exists before the loop reads its game_state. Unlike
        // RunTo, the loop does not check for null.
        Engine.Step();
        for (int i = 0; i < 900 && STG.self.game_state != GameState.START; i++) Engine.Step();
        Assert.Equal(GameState.START, STG.self.game_state);
    }

    // The typed lines played; what the log took meanwhile, each message that keep takes.
    static List<string> Logged(System.Func<string, LogType, bool> keep, params string[] lines)
    {
        var kept = new List<string>();
        // Only the message and its LogType reach keep; the stack trace is ignored.
        Application.LogCallback log = (c, s, t) => { if (keep(c, t)) kept.Add(c); };
        Application.logMessageReceived += log;
        try { Play(lines); }
        finally { Application.logMessageReceived -= log; }
        return kept;
    }

    // The bottom bar's button of a command, as the game finds it.
    static STG_CMD_BTN Button(EqCmd cmd) => STG.self.ui.bottom_cmds.GetCMDBTN(cmd).GetComponent<STG_CMD_BTN>();

    [Fact]
    public void Stage_played_to_a_win_shows_victory_and_Continue_goes_to_CPMENU()
    {
        StartTestStage();
        Engine.Run(150);
        Assert.DoesNotContain(" fps ", Program.Screen_()); // the debug readout is the empty level's alone
        var ld = STG.level_data;
        // The loop walks a copy, so changes to target_nodes during the kills cannot break the
        // enumeration. Each core takes 100000 damage, with the player base as the source.
        foreach (var node in ld.target_nodes.ToArray())
            node.core_unit.OnDam(100000, false, null, ld.player_base);
        // 600 frames give the win time to reach LEVEL_WIN and ENDING, with the end panel shown and
        // GAME_END among pause_elements.
        Engine.Run(600);
        Assert.Equal(STG_CP_STATE.LEVEL_WIN, ld.cpscript.state);
        Assert.Equal(GameState.ENDING, STG.self.game_state);
        Assert.True(STG.self.ui.game_end.gameObject.activeInHierarchy);
        Assert.Contains("GAME_END", STG.self.pause_elements);

        // Continue loads CPMENU after one step.
        STG.self.ui.game_end.Btn_Continue();
        Engine.Step();
        Assert.Equal("CPMENU", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Stage_lost_when_the_base_falls_and_Restart_plays_STG_again()
    {
        StartTestStage();
        var ld = STG.level_data;
        // Damage equal to ghp on the player base loses the stage: after 300 frames the state is
        // CP_FAILED and the base is dead.
        STG.self.OnCoreUnitDam(ld.player_base, STG.self.ghp);
        Engine.Run(300);
        Assert.Equal(STG_CP_STATE.CP_FAILED, ld.cpscript.state);
        Assert.True(ld.player_base.dead);
        Assert.True(STG.self.ui.game_end.gameObject.activeInHierarchy);

        // Restart reloads STG with the same level_data object. 120 frames later the stage is back
        // in PREPARE with the base alive again.
        STG.self.ui.game_end.Btn_Restart();
        Engine.Step();
        Assert.Equal("STG", SceneManager.GetActiveScene().name);
        Assert.Same(ld, STG.level_data);
        Engine.Run(120);
        Assert.Equal(GameState.PREPARE, STG.self.game_state);
        Assert.False(STG.level_data.player_base.dead);
    }

    [Fact]
    public void Damage_hurts_then_kills_and_a_shield_takes_a_whole_hit()
    {
        StartTestStage();
        // A spot 20 units below the player base, reused by several tests.
        var at = (Vector3)STG.self.player_base_pos + new Vector3(0, -20);
        var bug = STG.self.CreateUnitFromSD("T_BUG_MELEE_SMALL", at, Fraction.MONSTER);
        float hp = bug.cur_hp;
        int killed = 0;
        // Counts kill events for this bug only, to show the event fires once.
        SingletonCMN<GlobalEvent>.self.EVENT_UNIT_KILLED += (a, v) => { if (v == bug) killed++; };
        // A quarter of max hp does not kill: OnDam returns false and 3/4 remains (40 hp leaves
        // 30).
        Assert.False(bug.OnDam(hp / 4, false, null, STG.level_data.player_base));
        Assert.Equal(hp * 3 / 4, bug.cur_hp, 3);
        // With max shield 1, a full-hp hit is taken whole by the shield and the hp stay at 3/4.
        bug.unit_data.max_shd.SetDefaultValue(1);
        Assert.False(bug.OnDam(hp, false, null, null));
        Assert.Equal(hp * 3 / 4, bug.cur_hp, 3);
        // The next full hit kills, and OnDam returns true.
        Assert.True(bug.OnDam(hp, false, null, STG.level_data.player_base));
        Assert.True(bug.dead);
        bug.OnDam(hp, false, null, STG.level_data.player_base); // a second hit in the same frame
        // The extra hit on a dead unit raises no second kill event.
        Assert.Equal(1, killed);
        Engine.Run(60);
        // Within 60 frames the bug has left unit_manager, and a CORPSE of fraction CORPSE_M is
        // present.
        Assert.DoesNotContain(bug, STG.self.unit_manager.all.Keys);
        Assert.Contains(STG.self.unit_manager.all.Keys, u => u is CORPSE && u.fraction == Fraction.CORPSE_M);
    }

    [Fact]
    public void A_unit_targets_and_shoots_the_enemy_fraction_only()
    {
        StartTestStage();
        var at = (Vector3)STG.self.player_base_pos + new Vector3(0, -20);
        var bot = STG.self.CreateUnitFromSD("T_HARDCORE_MINIBOT", at, Fraction.PLAYER);
        var mate = STG.self.CreateUnitFromSD("T_HARDCORE_MINIBOT", at + new Vector3(1, 0), Fraction.PLAYER);
        var bug = STG.self.CreateUnitFromSD("T_BUG_SPIT_SMALL", at + new Vector3(0, -3), Fraction.MONSTER);
        // The spitter's max hp is raised so it lives through 180 frames of fire.
        bug.unit_data.max_hp.SetDefaultValue(100000);
        Engine.Run(180);
        // Both bots pick the monster as their target, it has lost hp, and it in turn targets one
        // of them.
        Assert.Same(bug, bot.unit_ai.battle_target);
        Assert.Same(bug, mate.unit_ai.battle_target);
        Assert.True(bug.reduced_hp > 0);
        Assert.Contains(bug.unit_ai.battle_target, new[] { bot, mate });
    }

    [Fact]
    public void A_grenade_hurts_the_enemies_around_its_spot_by_their_distance_and_none_beyond()
    {
        StartTestStage();
        var at = (Vector3)STG.self.player_base_pos + new Vector3(0, -20);
        // One bug sits at the cast spot, one 6 away, and one 1.8 to each side.
        var bug = STG.self.CreateUnitFromSD("T_BUG_MELEE_SMALL", at, Fraction.MONSTER);
        var far = STG.self.CreateUnitFromSD("T_BUG_MELEE_SMALL", at + new Vector3(6, 0), Fraction.MONSTER);
        var sides = new[] { -1.8f, 1.8f }.Select(x => STG.self.CreateUnitFromSD("T_BUG_MELEE_SMALL", at + new Vector3(x, 0), Fraction.MONSTER)).ToArray();
        Engine.Step();
        // The grenade is cast one frame after the units are made.
        STG.self.dic_cmd["S_HARDCORE_GRENADE_A"].DoCastCMD(at);
        Engine.Run(10);
        Assert.True(bug.reduced_hp > 0);
        Assert.Equal(0, far.reduced_hp);
        // Each falls off from the grenade's spot (0.92 at 1.8 of 2.5 ±20%), not from the unit hit before.
        Assert.All(sides, u => Assert.True(u.reduced_hp > 0.6f * bug.reduced_hp));
    }

    [Fact]
    public void Field_repair_heals_a_damaged_unit_of_the_players_and_not_a_monster()
    {
        StartTestStage();
        var at = (Vector3)STG.self.player_base_pos + new Vector3(0, -20);
        var bot = STG.self.CreateUnitFromSD("T_HARDCORE_MINIBOT", at, Fraction.PLAYER);
        var bug = STG.self.CreateUnitFromSD("T_BUG_MELEE2", at + new Vector3(2, 0), Fraction.MONSTER);
        // Both take 60 damage; one step later their hp are read as the baseline.
        bot.OnDam(60, false, null, null);
        bug.OnDam(60, false, null, null);
        Engine.Step();
        float bot_hp = bot.cur_hp, bug_hp = bug.cur_hp;
        // The heal is cast on the bot's spot. Within 2 frames the bot's hp rise, while the monster
        // 2 away keeps its hp.
        STG.self.dic_cmd["S_HARDCORE_HEAL"].DoCastCMD(at);
        Engine.Run(2);
        Assert.True(bot.cur_hp > bot_hp);
        Assert.Equal(bug_hp, bug.cur_hp);
    }

    [Fact]
    public void Metal_from_a_held_deposit_and_energy_come_in_each_second()
    {
        StartTestStage();
        // A free size-2 slot near the base. A metal machine built there makes income 5.
        var tile = ConstData.GetNearbyBuildableSlot(2, STG.toGrid(STG.self.player_base_pos)).Value;
        var deposit = STG.self.BuildBD("RES_MACHINE_METAL", tile, Fraction.PLAYER);
        Assert.Equal(5, STG.self.metal_income);
        float max = STG.self.max_eng.value, metal = STG.self.metal;
        // With energy at 0, 61 frames bring one tick: metal rises by 5 and energy reaches 2% of
        // max.
        STG.self.eng = 0;
        Engine.Run(61);
        Assert.Equal(metal + 5, STG.self.metal);
        Assert.Equal(max * 0.02f, STG.self.eng, 3);
        // Energy already at max stays there, while metal still rises by 5.
        STG.self.eng = max;
        Engine.Run(61);
        Assert.Equal(max, STG.self.eng, 3);
        Assert.Equal(metal + 10, STG.self.metal);

        // With the deposit destroyed, income drops to 0 and the next 61 frames bring no metal.
        deposit.Die(false);
        Engine.Run(61);
        Assert.Equal(0, STG.self.metal_income);
        Assert.Equal(metal + 10, STG.self.metal);
    }

    [Fact]
    public void A_building_is_refused_without_metal_and_built_with_it()
    {
        StartTestStage();
        // The first building command of the build bar; the size of its unit picks the slot.
        var cmd = (EqCmd_BD)STG.self.eq_bd.First(e => e is EqCmd_BD);
        var tile = ConstData.GetNearbyBuildableSlot(cmd.unit_main.sd.bd_size, STG.toGrid(STG.self.player_base_pos)).Value;
        var wp = (Vector3)STG.toWP(tile);
        float price = cmd.GetFinalPrice_Metal();
        Assert.True(price > 0);
        // One metal short, two position selections build nothing and take no metal.
        STG.self.metal = price - 1;
        cmd.OnPosSelected(wp);
        cmd.OnPosSelected(wp);
        Assert.Null(STG.self.map_manager.dic_tiles[tile].bd);
        Assert.Equal(price - 1, STG.self.metal);

        // With exact metal, the build tab is opened and the button selected; the first selection
        // shows the preview and the second builds.
        STG.self.metal = price;
        Play("call UI_STG_BOTTOM.OnBtn_BD");
        STG.self.SelectButton(Button(cmd));
        Engine.Step();
        cmd.OnPosSelected(wp);
        Engine.Step(); // the placement preview on the tile, tinted buildable (its size's first sprite)
        var preview = Object.FindObjectOfType<TEMP_BD_SEL>();
        Assert.Equal(STG.toWP(tile), (Vector2)preview.transform.position);
        // The sprite index is (bd_size - 1) * 3, so size 2 gives 3.
        Assert.Equal((cmd.unit_main.sd.bd_size - 1) * 3, preview.msp.ind);
        cmd.OnPosSelected(wp);
        Engine.Run(2);
        // The whole price is spent, leaving 0, and the tile now holds a building.
        Assert.Equal(0, STG.self.metal);
        Assert.NotNull(STG.self.map_manager.dic_tiles[tile].bd);
    }

    [Fact]
    public void Fog_hides_a_monster_until_a_player_unit_comes_near()
    {
        StartTestStage();
        var at = (Vector3)STG.self.player_base_pos + new Vector3(0, -20);
        var bug = STG.self.CreateUnitFromSD("T_BUG_MELEE_SMALL", at, Fraction.MONSTER);
        Engine.Run(10);
        // Ten frames after it spawns, the bug's spot is hidden and the bug is in shadow, while the
        // base's spot is visible.
        Assert.False(STG.self.fow.QuerryPosVisible(at));
        Assert.True(bug.in_shadow);
        Assert.True(STG.self.fow.QuerryPosVisible(STG.self.player_base_pos));

        // A player minibot 1 away reveals the spot and the bug within 10 frames.
        STG.self.CreateUnitFromSD("T_HARDCORE_MINIBOT", at + new Vector3(1, 0), Fraction.PLAYER);
        Engine.Run(10);
        Assert.True(STG.self.fow.QuerryPosVisible(at));
        Assert.False(bug.in_shadow);
    }

    [Fact]
    public void A_shop_sells_each_of_its_items_for_metal_into_the_item_bar()
    {
        StartTestStage();
        // Single throws unless the level holds exactly one hero shop node.
        var shop = STG.level_data.nodes.OfType<Node_SP_HeroMenu>().Single();
        STG.self.metal = 1000;
        shop.OpenMenu(); // as the hero's arrival opens it
        Engine.Step();
        float cost = 0;
        foreach (var item in shop.menu.items)
        {
            // Button names carry the item's 1-based place in the list.
            var n = "CMD_BTN(Clone)#" + (shop.menu.items.IndexOf(item) + 1);
            Program.Command("click " + n); // select, then buy
            Program.Command("click " + n);
            cost += item.metal_cost;
        }
        // Metal falls by the summed costs, and the item bar lists each item's command in menu
        // order.
        Assert.Equal(1000 - cost, STG.self.metal);
        Assert.Equal(shop.menu.items.Select(i => i.sd.cmd), STG.self.eq_item.Select(e => e.sd.name));
    }

    [Fact]
    public void Attack_waves_march_on_the_base_and_come_again()
    {
        StartTestStage();
        var logic = STG.level_data.logics.Single(l => l.sd_level_action.name == "WAVE_STANDARD");
        // A time scale of 10 speeds the stage up. At most 600 steps are taken to wait for the
        // first wave.
        STG.game_time_scale = 10f;
        for (int i = 0; i < 600 && STG.self.bosses.waves.Count == 0; i++) Engine.Step();
        // Exactly one wave is expected, aimed at the player base and made only of monsters.
        var wave = Assert.Single(STG.self.bosses.waves);
        Assert.Same(STG.level_data.player_base, wave.target);
        Assert.NotEmpty(wave.unit_group.units);
        Assert.All(wave.unit_group.units, u => Assert.Equal(Fraction.MONSTER, u.fraction));

        Engine.Run(60);
        // 60 frames later, the WAVE_STANDARD logic's bb_ind reads 0.
        Assert.Equal(0, logic.bb_ind);
    }

    // The bottom bar's tab, the minimap's camera buttons and the commands answer their hotkeys, as the options bind them.
    [Fact]
    public void A_rebound_troop_key_opens_the_troop_tab_and_the_home_key_looks_at_the_base()
    {
        StartTestStage();
        // With CMD_TROOP rebound to T, Q does not open the troop tab, and T does.
        GlobalObject.self.settings.hotkey_setting.SetKey(SaveData_Key.HotKeys.CMD_TROOP, KeyCode.T);
        Play("key Q");
        Assert.NotEqual(UI_STG_BOTTOM.SHOW_MODE.TROOP, STG.self.ui.current_mode);
        Play("key T");
        Assert.Equal(UI_STG_BOTTOM.SHOW_MODE.TROOP, STG.self.ui.current_mode);

        // The camera up from the base (the map's edge may hold its x), then F2 brings it back down.
        Vector2 home = STG.level_data.player_base.GetBodyCenter();
        STG.self.cam.LookAt(home + new Vector2(0, 10));
        Play("frames 1");
        // One frame after LookAt, the camera's y is 10 above home, compared to 3 decimals.
        Assert.Equal(home.y + 10, Camera.main.transform.position.y, 3);
        Play("key F2", "frames 30");
        Assert.Equal(home.y, Camera.main.transform.position.y, 3);

        // A number key on the build tab's first command starts its drag with no error (the hotkey's drag
        // shows no drag bar, and the bar's hint goes with it); a right click ends the drag.
        Assert.Empty(Logged((c, t) => t == LogType.Exception, "call UI_STG_BOTTOM.OnBtn_BD", "key Alpha1", "frames 2"));
        var bunker = Button(STG.self.dic_cmd["B_HARDCORE_BUNKER"]);
        Assert.Equal(SaveData_Key.HotKeys.CMD_1, bunker.hotkey);
        Assert.True(bunker.selected);
        // The bar's text still reads the cancel hint while the bar object itself is hidden and off
        // screen.
        Assert.Equal("Hint cancel build", STG.self.ui.drag_bar_text.text);
        Assert.False(STG.self.ui.DRAG_BAR.activeSelf);
        Assert.DoesNotContain("drag_bar_text", Program.Screen_());
        // A right click two frames later clears the bunker button's selection.
        Play("key Mouse1", "frames 2");
        Assert.False(bunker.selected);
    }

    // A typed press on the map goes up in the next frame: one tap; two in a row, a double tap. The
    // settings' reversed taps (tap: forced move, double tap: move, long tap: attack move) tell them apart.
    [Fact]
    public void A_press_on_the_map_is_one_tap_and_two_in_a_row_a_double_tap()
    {
        StartTestStage();
        GlobalObject.self.settings.stg_cmd_interaction_reverse = true;
        System.Func<string, LogType, bool> order = (c, t) => c.StartsWith("CMDALT");
        // One press followed by 30 frames logs one CMDALT line. Two presses in a row followed by
        // one frame log the tap's line and then the double tap's.
        Assert.Equal(new[] { "CMDALT MoveTo f:True" }, Logged(order, "key Mouse0", "frames 30"));
        Assert.Equal(new[] { "CMDALT MoveTo f:True", "CMDALT MoveTo f:False" }, Logged(order, "key Mouse0", "key Mouse0", "frames 1"));
    }

    // Units forced across a block of wall walk around it, on ground tiles all the way, and arrive; the
    // emergency recall brings them back.
    [Fact]
    public void Units_ordered_across_a_wall_walk_around_it_and_the_emergency_recall_brings_them_home()
    {
        StartTestStage();
        var tiles = STG.self.map_manager.dic_tiles;
        // True only when the tile under the point exists and is GROUND.
        bool Ground(Vector2 p) => tiles.TryGetValue(STG.toGrid(p), out var t) && t.terrain_eva == MapDesignTileEva.GROUND;
        // The first wall tile with ground 4 to its left, the tile below that, and ground 4 to its
        // right.
        var wall = tiles.Values.First(t => t.terrain_eva == MapDesignTileEva.WALL && Ground(t.pos.toVector() + new Vector2(-4, 0))
            && Ground(t.pos.toVector() + new Vector2(-4, -1)) && Ground(t.pos.toVector() + new Vector2(4, 0))).pos.toVector();
        var army = new[] { wall + new Vector2(-4, 0), wall + new Vector2(-4, -1) }
            .Select(p => STG.self.CreateUnitFromSD("T_HARDCORE_MINIBOT", p, Fraction.PLAYER)).ToList();
        // Registering the two bots makes them the command's units, so map taps order them.
        army.ForEach(STG.self.command.RegUnit);
        var target = wall + new Vector2(4, 0);
        // A double tap on the point past the wall sends the army there.
        Play($"call STG.OnDoubleTap {target.x},{target.y}");
        var arrived = new HashSet<STG_Unit>();
        // For 600 steps, every unit must stand on ground in every frame. A unit counts as arrived
        // once it comes within 1.5 of the target, even if it moves away later.
        for (int i = 0; i < 600; i++)
        {
            Engine.Step();
            Assert.All(army, u => Assert.True(Ground(u.transform.position), u.name + " on " + u.transform.position));
            arrived.UnionWith(army.Where(u => Vector2.Distance(u.transform.position, target) < 1.5f));
        }
        Assert.Equal(army.Count, arrived.Count);

        // The emergency recall, selected on the skill tab, is cast by a tap on the map: the army's living are back home.
        Play("call UI_STG_BOTTOM.OnBtn_Skill");
        // With the recall selected, one tap on the map brings each living unit to within 3 of the
        // base.
        STG.self.SelectButton(Button(STG.self.dic_cmd["S_HARDCORE_HURT_RETURN"]));
        var alive = army.Where(u => !u.dead).ToList();
        Assert.NotEmpty(alive);
        Play("frames 1", "key Mouse0", "frames 2");
        Assert.All(alive, u => Assert.InRange(Vector2.Distance(u.transform.position, STG.self.player_base_pos), 0, 3));
    }
}

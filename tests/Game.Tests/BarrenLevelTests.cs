using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Job: BARREN's special levels 3-5 (the bombers, the egg groups, the master brain), each past the
// purchase gate, from the campaign map through LOADING to its win and back to the map.
public class BarrenLevelTests : GameTest
{
    static CPScript Cp => GlobalObject.self.cur_compaign;
    static string Text(string key) => GlobalLocalization.self.GetLocalizedString("UI", key);

    // An unpaid GooglePlay game with BARREN's first `completed` levels cleared, on its campaign map.
    static void StartUnpaid(int completed)
    {
        var cfg = GameStartConfig.GenWithChannel(TARGET_CHANNEL.GooglePlay);
        cfg.mode = GameStartConfig.StartMode.NEW2;
        CampaignTests.StartCampaign(completed, "BARREN", cfg);
    }

    // The n-th level icon asks to buy: its buy button, the buy window and its confirm.
    static void BuyAtIcon(int n)
    {
        Program.Command("click LEVEL_ICON(Clone)#" + n);
        Program.Command("call UIPOPUP_General.OnClk_Btn1"); // "Btn buy formal"
        Program.Command("call UI_POP_BUY_FORMAL_EDITION.OnBtn_BuyNow");
        Program.Command("call UIPOPUP_General.OnClk_Btn1"); // "Btn confirm"
        Engine.Run(3);
    }

    // BARREN's level n, the levels before it cleared, bought at its icon (the store approves: the
    // test's own call), then opened: its info panel's start, LOADING's Continue, the stage after its
    // opening scene, its bar shown.
    static LevelData BuyAndEnter(int n)
    {
        StartUnpaid(n - 1);
        StandardPurchasingModule.TestApprovePurchase(IAPManager.FORMAL_EDITION);
        BuyAtIcon(n);
        Assert.True(GlobalObject.self.main.game_purchased);
        Program.Command("call UIPOPUP_General.Hide");
        EnterLevel(n);
        Assert.True(STG.level_data.sp_ui.gameObject.activeInHierarchy);
        return STG.level_data;
    }

    // The win's end screen, its Continue, back on the map with the result.
    static void WonBackToMap(int max)
    {
        RunUntil(() => Cp.state == STG_CP_STATE.LEVEL_WIN && STG.self.ui.game_end.gameObject.activeInHierarchy, max);
        Program.Command("call UI_STG_GAMEEND.Btn_Continue");
        RunUntil(() => CPMENU.self != null, 10);
        Assert.Equal(STG_CP_STATE.LEVEL_WIN, Cp.state);
    }

    [Fact]
    public void Unpaid_the_special_levels_stay_behind_the_purchase_the_store_refuses()
    {
        StartUnpaid(2);
        var info = CPMENU.self.panel_levelinfo;
        BuyAtIcon(3);
        Assert.Contains("text_content: " + Text("hint_buy_fail"), Program.Screen_());
        Program.Command("call UIPOPUP_General.Hide");
        Assert.False(GlobalObject.self.main.game_purchased);

        Program.Command("click LEVEL_ICON(Clone)#4"); // locked: no info opens
        Assert.Null(info.leveldata_sel);
        Program.Command("click LEVEL_ICON(Clone)#3");
        Assert.Contains("text_content: " + Text("hint_req_purchase_game"), Program.Screen_());
        Assert.Null(info.leveldata_sel);
        Assert.Equal(new[] { LevelDataState.LOCKED, LevelDataState.LOCKED }, Cp.cp_logic.levels.Skip(3).Select(l => l.state));
    }

    [Fact]
    public void Bombers_wake_in_turn_and_killing_the_three_wins()
    {
        var level = Assert.IsType<LevelData_BUG_Bomber>(BuyAndEnter(3));
        var bar = Assert.IsType<UI_LEVEL_SP_1_3>(level.sp_ui);
        Assert.StartsWith("Hint active next", bar.txt_des.text); // the first bomber's countdown

        RunUntil(() => level.GetLogic("BUG_BOMBER_FIRE_1") != null, 3700); // it wakes and starts shelling
        Assert.Null(level.GetLogic("BUG_BOMBER_FIRE_2"));
        for (int i = 1; i <= 3; i++)
        {
            level.GetNodeByBossInd(i).core_unit.Die();
            Engine.Run(90);
            Assert.Equal(i / 3f, level.main_mission_progress, 3);
            Assert.Equal(Enumerable.Range(0, 3).Select(k => k < i), bar.icon_completes.Select(g => g.activeSelf));
        }
        WonBackToMap(600);
    }

    [Fact]
    public void Egg_groups_hatch_into_a_wave_and_clearing_all_five_wins()
    {
        var level = Assert.IsType<LevelData_BUG_Clear_Egg>(BuyAndEnter(4));
        var bar = Assert.IsType<UI_LEVEL_SP_1_4>(level.sp_ui);
        var groups = level.target_nodes.Cast<Node_Boss_EggGroup>().OrderBy(n => n.boss_ind).ToList();
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, groups.Select(n => n.boss_ind));
        Assert.Equal(level.total_hatch_num.ToString(), bar.txt_count1.text);

        // The player destroys the eggs of groups 2-5; group 1 hatches when its time runs out.
        var eggs = STG.self.unit_manager.all.Keys.Where(u => u.sd.name.EndsWith("BUG_EGG") && !u.dead).ToList();
        Node_Boss_EggGroup Nearest(STG_Unit u) => groups.OrderBy(n => Vector2.Distance(u.transform.position, n.pos.toVector())).First();
        foreach (var u in eggs.Where(u => Nearest(u) != groups[0])) u.Die();
        Engine.Run(90);
        Assert.Equal(4, groups.Count(n => n.completed));
        var (left, _) = groups[0].GetHatchInfo();
        Assert.Equal(left.ToString(), bar.txt_count1.text);

        RunUntil(() => groups[0].GetHatchInfo() == (0, left), 3700);
        Engine.Step();
        Assert.Equal("0", bar.txt_count1.text);
        Assert.Equal(left.ToString(), bar.txt_count2.text);
        foreach (var w in STG.self.bosses.waves.ToList())
            foreach (var u in w.unit_group.units.ToList()) u.Die();
        Engine.Run(90);
        Assert.True(groups[0].completed);
        WonBackToMap(600);
    }

    [Fact]
    public void Master_brain_dies_when_a_bomb_is_built_at_each_site_and_each_bomb_breaks_its_bridge()
    {
        var level = Assert.IsType<LevelData_BUG_Brain>(BuyAndEnter(5));
        var bar = Assert.IsType<UI_LEVEL_SP_1_5>(level.sp_ui);
        var sites = level.target_nodes.ToList();
        var brain = STG.self.unit_manager.all.Keys.Single(u => u.sd.name == "BOSS_BUG_MASTER_BRAIN");
        var bridges = new[] { "BRIDGE_1", "BRIDGE_2", "BRIDGE_3" }.Select(STG.self.map_deco.GetActor).ToList();
        Assert.Equal(1f, bar.img_bar.fillAmount);
        Assert.All(bridges, b => Assert.True(b.passable));

        // The player's army clears the sites (their bosses and guards) and holds them while the
        // dropped bombs are built: every half second, the monsters but the brain die.
        void Hold()
        {
            foreach (var u in STG.self.unit_manager.all.Keys.Where(u => u.fraction == Fraction.MONSTER && u != brain && !u.dead).ToList()) u.Die();
        }
        for (int f = 0; f < 2400 && level.main_mission_progress < 1; f += 30)
        {
            Hold();
            Engine.Run(30);
        }
        Assert.All(sites, n => Assert.Equal("BUG_BRAIN_BOMB", n.core_unit.sd.name));
        Assert.Equal(0f, bar.img_bar.fillAmount);

        RunUntil(() => brain.dead, 3000); // the bombs go off in turn, the last one kills the brain
        Assert.All(bridges, b => Assert.False(b.passable));
        WonBackToMap(600);
    }
}

/*
 * Drives the game from its first scene under different channel settings and checks the privacy
 * prompt, real-name check, guest login, purchase and restore, the Steam start and analytics
 * records. The constructor and Dispose both call Fresh, which clears static delegates, init flags
 * and singletons, so no test inherits another's state. Launch sets Program's channel and silent
 * flags, loads CONFIG_SEL and steps once; the rest is text commands to Program plus Engine.Run.
 * Tests covering two starts call Restart and then Fresh with keep_real_name, so the stored
 * verification record survives into the second run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BraroNia.RealName.PlayerData;
using ThinkingAnalytics;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

// Jobs: privacy, real-name, sign-in, purchase, analytics and Steam on the services' stand-ins.
public class ServicesTests : GameTest, IDisposable
{
    public ServicesTests() { Fresh(); }

    /// <summary>
    /// Because the class lists IDisposable again, the interface maps to this method rather than
    /// GameTest's, so xUnit's disposal runs Fresh before the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        Fresh();
        base.Dispose();
    }

    // The statics a new run of the program starts with (the game's and the SDKs').
    internal static void Fresh(bool keep_real_name = false)
    {
        // Public and non-public statics are both searched so that private fields and the fields
        // behind auto-properties are found.
        const BindingFlags S = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        // Every static delegate field on these three types is nulled, so callbacks registered
        // during an earlier run cannot fire on the next one.
        foreach (var t in new[] { typeof(BraroNia.UI.CommonUiUtil), typeof(ChillyRoom.Services.Accounts.Sdk.SdkEvents), typeof(PrivacyPolicyView) })
            foreach (var f in t.GetFields(S).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                f.SetValue(null, null);
        // These flags and singletons are reset so that the next Launch goes through initialisation
        // again instead of skipping it.
        typeof(UnityCommon.Util.CommonAgent).GetField("_inited", S).SetValue(null, false);
        typeof(ChillyServerManager).GetField("_self", S).SetValue(null, null);
        typeof(ChillyRoom.Services.Accounts.Utils.UI.AccountSdkUIFacade).GetField("facade", S).SetValue(null, null);
        // The field behind the IsInit auto-property is set by name because the property is read
        // here, not written.
        typeof(ChillyRoom.Common.RealNameProgram).GetField("<IsInit>k__BackingField", S).SetValue(null, false);
        typeof(BraroNia.RealName.EasyRealNameAgent).GetField("<IsInit>k__BackingField", S).SetValue(null, false);
        ThinkingAnalyticsAPI.Records.Clear();
        // The stored name and birth data are kept only when asked, as they would be on a second
        // start of the same install.
        if (!keep_real_name) PlayerBirthNameData.Clear();
    }

    /// <summary>
    /// Channel selects which start-up path runs; one Engine.Step lets the loaded scene's start code
    /// run before the caller's commands.
    /// </summary>
    static void Launch(string channel, bool silent)
    {
        Program.Channel = channel;
        Program.Silent = silent;
        SceneManager.LoadScene("CONFIG_SEL");
        Engine.Step();
    }

    /// <summary>
    /// Returns the main save as raw text so that assertions can search for JSON fragments such as
    /// the purchase flag.
    /// </summary>
    static string Saved(string dir) => File.ReadAllText(Path.Combine(dir, "SAVE_MAIN.txt"));
    static string Text(string key) => GlobalLocalization.self.GetLocalizedString("UI", key);

    // A new game on GooglePlay, the cover's notice closed, to the menu and its buy button, then buy.
    static void BuyFromTheMenu()
    {
        Launch("GooglePlay", false);
        Program.Command("click 新档：全新");
        Program.Command("call UI_ConfigSel_NewGame.OnBtn_StartGame");
        // Three frames let the new game reach the main cover before its popup and buttons are
        // called.
        Engine.Run(3);
        Program.Command("call UIPOPUP_General.Hide");
        Program.Command("call UI_MAIN_COVER.OnClk_Start");
        Program.Command("call UI_MAIN_Menu.OnBtn_BuyFormalEdition");
        Program.Command("call UI_POP_BUY_FORMAL_EDITION.OnBtn_BuyNow");
        // The store refuses this purchase unless TestApprovePurchase was called before this
        // method.
        Program.Command("call UIPOPUP_General.OnClk_Btn1");
    }

    [Fact]
    public void Steam_start_quits_without_a_steam_client()
    {
        Launch("Steam", false);
        // With no Steam client present, start-up requests quit without any input.
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Refusing_the_privacy_policy_quits()
    {
        Launch("IOS_CN", true);
        Program.Command("click DisagreeButton");
        // The first refusal only opens a confirmation; quitting waits for the confirm button.
        Assert.False(Engine.QuitRequested);
        Program.Command("click 确定");
        Assert.True(Engine.QuitRequested);
        Assert.False(PrivacyPolicyView.HasAgreePrivacyPolicy);
    }

    [Fact]
    public void An_agreed_policy_starts_the_game_at_once_when_no_save_is_left()
    {
        Launch("IOS_CN", true);
        Program.Command("click Toggle");
        Program.Command("click AgreeButton");
        Engine.Run(3);
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);

        // On the second start the save file is deleted and no buttons are clicked, so reaching
        // MAIN shows that the earlier agreement is remembered.
        Restart();
        Fresh(keep_real_name: true);
        File.Delete(Path.Combine(data_dir, "SAVE_MAIN.txt")); // the save removed by hand
        Launch("IOS_CN", true);
        Engine.Run(3);
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Real_name_refuses_a_malformed_id_and_an_adult_id_lets_the_cover_start()
    {
        Launch("IOS_CN", true);
        Program.Command("click AgreeButton");
        // Pressing Agree before ticking the toggle only shows a notice and leaves the prompt open.
        Assert.Contains("请先阅读隐私协议", Program.Screen_());
        Program.Command("click Toggle");
        Program.Command("click AgreeButton");
        Engine.Run(3);
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        // The cover is kept so that back_drop can be checked after each submission.
        var cover = UnityEngine.Object.FindObjectOfType<UI_MAIN_COVER>();
        Program.Command("click 我知道了");
        Program.Command("type name/InputField 张三");
        Program.Command("type id/InputField 110101199001011234");
        Program.Command("click 提交认证");
        Assert.Contains("身份证号码格式错误", Program.Screen_());
        Assert.False(PlayerBirthNameData.IsVerified);
        // While no record is verified, the cover's back drop stays non-interactable.
        Assert.False(cover.back_drop.interactable);

        // This number differs from the refused one only in its last digit; it is accepted as an
        // adult, the cover is enabled and the form closes.
        Program.Command("type id/InputField 110101199001011237");
        Program.Command("click 提交认证");
        Assert.True(PlayerBirthNameData.IsAdult);
        Assert.True(cover.back_drop.interactable);
        Assert.DoesNotContain("提交认证", Program.Screen_());
    }

    [Fact]
    public void A_verified_minor_is_offered_only_to_quit_then_and_at_the_next_start()
    {
        Launch("IOS_CN", true);
        Program.Command("click Toggle");
        Program.Command("click AgreeButton");
        Engine.Run(3);
        Program.Command("click 我知道了");
        Program.Command("type name/InputField 李四");
        Program.Command("type id/InputField 110101201501011233");
        Program.Command("click 提交认证");
        // The record counts as verified, yet the cover stays blocked and only the minors' notice
        // with its quit button is offered.
        Assert.True(PlayerBirthNameData.IsVerified);
        Assert.False(UnityEngine.Object.FindObjectOfType<UI_MAIN_COVER>().back_drop.interactable);
        Assert.Contains("未成年人只能在周五", Program.Screen_());
        Program.Command("click 退出游戏");
        Assert.True(Engine.QuitRequested);

        Restart();
        Fresh(keep_real_name: true);
        Launch("IOS_CN", true);
        Engine.Run(3);
        // The kept record brings the minors' notice straight back on the next start, with no form
        // to fill.
        Assert.Contains("未成年人只能在周五", Program.Screen_());
        Program.Command("click 退出游戏");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Changing_the_record_to_a_minor_from_the_menu_is_offered_only_to_quit()
    {
        Launch("IOS_CN", true);
        Program.Command("click Toggle");
        Program.Command("click AgreeButton");
        Engine.Run(3);
        Program.Command("click 我知道了");
        Program.Command("type name/InputField 张三");
        Program.Command("type id/InputField 110101199001011237");
        Program.Command("click 提交认证");
        Program.Command("call UIPOPUP_General.Hide"); // the first start's cloud save notice
        Program.Command("call UI_MAIN_COVER.OnClk_Start");
        Program.Command("click RealNameInfoBtn");
        // Re-verifying from the menu replaces the adult record, and the new minor record blocks
        // play at once.
        Program.Command("click 重新实名认证");
        Program.Command("type name/InputField 李四");
        Program.Command("type id/InputField 110101201501011233");
        Program.Command("click 提交认证");
        Assert.False(PlayerBirthNameData.IsAdult);
        Assert.Contains("未成年人只能在周五", Program.Screen_());
        Program.Command("click 退出游戏");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Refused_purchase_leaves_the_game_unpurchased_and_restore_finds_nothing()
    {
        // No approval was queued, so the store refuses and the hint for a failed purchase is
        // shown.
        BuyFromTheMenu();
        Assert.Contains(Text("hint_buy_fail"), Program.Screen_());
        Program.Command("call UIPOPUP_General.Hide");
        Assert.False(GlobalObject.self.main.game_purchased);
        // A refused purchase still writes the save, with the flag stored as the string FALSE.
        Assert.Contains("\"game_purchased\":\"FALSE\"", Saved(data_dir));

        PurchaseHelper.self.Restore();
        // Restore has already finished when it returns, so restoring is false on the next line.
        Assert.False(PurchaseHelper.self.restoring);
        Assert.Contains(Text("hint_restore_fail"), Program.Screen_());
        Assert.False(GlobalObject.self.main.game_purchased);
    }

    [Fact]
    public void Purchase_the_test_store_approves_marks_the_game_purchased_and_saves()
    {
        // The approval has to be queued before the purchase starts, or the store refuses it.
        StandardPurchasingModule.TestApprovePurchase(IAPManager.FORMAL_EDITION);
        BuyFromTheMenu();
        Assert.Contains(Text("hint_buy_success"), Program.Screen_());
        Assert.True(GlobalObject.self.main.game_purchased);
        Assert.Contains("\"game_purchased\":\"TRUE\"", Saved(data_dir));
    }

    [Fact]
    public void Domestic_guest_login_opens_the_cover_and_the_unpaid_purchase_and_restore_keep_it_unpurchased()
    {
        Launch("Domestic_Channels", true);
        Program.Command("click Toggle");
        Program.Command("click AgreeButton");
        Engine.Run(3);
        // Agreeing on this channel logs in to the server without any sign-in input.
        Assert.True(ChillyServerManager.self.login);
        Program.Command("click 我知道了");
        Program.Command("type name/InputField 张三");
        Program.Command("type id/InputField 110101199001011237");
        Program.Command("click 提交认证");
        Assert.True(UnityEngine.Object.FindObjectOfType<UI_MAIN_COVER>().back_drop.interactable);

        // Nullable, so a callback that never ran leaves null and fails Assert.False; passing
        // proves the callback ran before the call returned and reported false.
        bool? result = null;
        PurchaseHelper.self.TryPurchasedGame(r => result = r);
        Assert.False(result);
        Assert.False(GlobalObject.self.main.game_purchased);
        PurchaseHelper.self.Restore();
        Assert.False(PurchaseHelper.self.restoring);
        Assert.False(GlobalObject.self.main.game_purchased);
    }

    [Fact]
    public void Analytics_records_the_start_and_a_level_start()
    {
        Launch("GooglePlay", true);
        // With silent set on GooglePlay, confirming the single start popup is enough to load MAIN.
        Program.Command("call UIPOPUP_General.OnClk_Btn1");
        Assert.Equal("MAIN", SceneManager.GetActiveScene().name);
        Assert.Contains(ThinkingAnalyticsAPI.Records, r => r.Kind == "start");
        Assert.Contains(ThinkingAnalyticsAPI.Records, r => r.Name == "app_on_active");

        var cp = new CPScript();
        cp.Init(SDBase<SD_Hero>.dic["HARDCORE"], SDBase<SD_Chapter>.dic["BARREN"], 0);
        GlobalObject.self.cur_compaign = cp;
        // The campaign is saved as the current one before Continue, which is given 130 frames
        // before its level icon is clicked.
        GlobalObject.self.Save_CP();
        cp.Continue();
        Engine.Run(130);
        Program.Command("click LEVEL_ICON(Clone)");
        Program.Command("call UI_CP_LevelInfo.OnBtn_Start");
        // Single also checks that exactly one level_op record was written for the start.
        var start = ThinkingAnalyticsAPI.Records.Single(r => r.Name == "level_op");
        Assert.Equal("START", start.Properties["action"]);
        Assert.Equal(STG.level_data.sd_level.name, start.Properties["level_id"]);
    }
}

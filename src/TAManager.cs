/*
 * Reports play data to the ThinkingAnalytics SDK, and every method is gated on the static enable
 * flag. Init creates the SDK host object and calls Activate, which starts the SDK once. Login
 * identifies the player, sets super properties and auto-tracking, then sends activation events and
 * base user properties. The remaining methods track single events or update user properties.
 * LevelOp also refreshes level-related user data, and Purchase refreshes purchase data.
 */
using CoreKit.Config;
using ThinkingAnalytics;
using UnityEngine;
using System.Collections.Generic;
using System;

public class TAManager : SingletonCMN<TAManager>
{
    /// <summary>
    /// Read on every call; Init builds the SDK object only if this is already true when Init runs.
    /// </summary>
    public static bool enable = false;
    /// <summary>
    /// Makes Activate start the SDK at most once per instance.
    /// </summary>
    bool is_activated = false;
    protected override void Init()
    {
        base.Init();
        if (!enable) return;
        // A host GameObject carrying the SDK component must exist before StartThinkingAnalytics is
        // called.
        new GameObject("ThinkingAnalytics", typeof(ThinkingAnalyticsAPI));
        Activate();
    }
    /// <summary>
    /// The id depends on enable: the SDK's device id when on, Unity's deviceUniqueIdentifier when
    /// off.
    /// </summary>
    public string GetDeviceID()
    {
        if (enable)
        {
            return ThinkingAnalyticsAPI.GetDeviceId();
        }
        return SystemInfo.deviceUniqueIdentifier;
    }

    public void Activate()
    {
        if (!enable) return;
        if (is_activated) return;
        is_activated = true;//防重载

        string appId = "YOUR_TA_APP_ID";
        string serverUrl = "https://analytics.example";

        ThinkingAnalyticsAPI.TAMode mode = ThinkingAnalyticsAPI.TAMode.NORMAL;
        // Debug mode follows the global allow_debug switch.
        if (SingletonCMN<GlobalObject>.self.allow_debug)
        {
            //调试模式
            mode = ThinkingAnalyticsAPI.TAMode.DEBUG;
        }
        ThinkingAnalyticsAPI.TATimeZone timeZone = ThinkingAnalyticsAPI.TATimeZone.Local;
        const string extraTag = null;
        ThinkingAnalyticsAPI.Token token = new ThinkingAnalyticsAPI.Token(appId, serverUrl, mode, timeZone, extraTag);
        ThinkingAnalyticsAPI.StartThinkingAnalytics(token);

        ThinkingAnalyticsAPI.SetTrackStatus(TA_TRACK_STATUS.NORMAL);
    }
    public void Login(string fake_id = null)
    {
        if (!enable) return;

        // A null or empty fake_id means the player is identified by device id.
        if (string.IsNullOrEmpty(fake_id))
        {
            ThinkingAnalyticsAPI.Identify(GetDeviceID());
        }
        else
        {
            ThinkingAnalyticsAPI.Identify(fake_id);
        }

        // Defaults to the channel enum name. OverSea_Channel_1 and Domestic_PC report "IOS".
        // Domestic_Channels reports the SDK config name when that config is loaded and keeps the
        // enum name otherwise.
        var chan = SingletonCMN<GlobalObject>.self.target_channel.ToString();
        switch (SingletonCMN<GlobalObject>.self.target_channel)
        {
            case TARGET_CHANNEL.OverSea_Channel_1:
            case TARGET_CHANNEL.Domestic_PC:
                chan = "IOS";
                break;
            case TARGET_CHANNEL.Domestic_Channels:
                if (SdkConfigManager.gameConfig != null)
                {
                    chan = SdkConfigManager.gameConfig.Name;
                }
                break;

        }

        // Super properties are attached to every event tracked after this point.
        Dictionary<string, object> superProperties = new Dictionary<string, object>
        {
            { "network_type", Application.internetReachability },
            {"channel_id",chan },
        };
        ThinkingAnalyticsAPI.SetSuperProperties(superProperties);

        ThinkingAnalyticsAPI.EnableAutoTrack(AUTO_TRACK_EVENTS.ALL);
        // Runs after Identify, so the activation events and user properties belong to the
        // identified player.
        ActivateEvents();
        SetUserBaseInfo();
    }
    public void ActivateEvents()
    {
        if (!enable) return;

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "device_activate_time", DateTime.Now },
        };
        // A first-time event checked against the device id.
        var evt = new TDFirstEvent("device_activate", properties);
        evt.SetFirstCheckId(GetDeviceID());
        ThinkingAnalyticsAPI.Track(evt);

        //需要在设置登录信息前记录
        Dictionary<string, object> properties2 = new Dictionary<string, object>
        {
            { "first_active", !SingletonCMN<GlobalObject>.self.main_save_file_found },
        };
        ThinkingAnalyticsAPI.Track("app_on_active", properties2);
    }
    public enum SkipTutAction
    {
        FIRST_IN,
        TUT_CP,
    }
    public void SkipTut(SkipTutAction action, bool result)
    {
        if (!enable) return;

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "action", action.ToString() },
            { "skip", result },
        };
        ThinkingAnalyticsAPI.Track("skip_tutorial", properties);
    }
    public void TutProgress(LevelData ld, int msn_ind, int msn_step, float use_time)
    {
        if (!enable) return;

        // ld must be a LevelData_Tutorial_Base; for any other type the cast gives null and reading
        // tut_ind throws.
        int tut_id = (ld as LevelData_Tutorial_Base).tut_ind;

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "tut_id", tut_id },
            { "mission_index", msn_ind },
            { "mission_steps", msn_step },
            { "time_used", use_time },
        };
        ThinkingAnalyticsAPI.Track("tut_progress", properties);
    }

    public void AchGet(SD_Ach ach)
    {
        if (!enable) return;

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "ach_id", ach.name },
        };
        ThinkingAnalyticsAPI.Track("ach_get", properties);
    }
    public enum HERO_ACTION
    {
        UNLOCK,//解锁
        LV_UP,//升级
    }
    public void HeroOp(HERO_ACTION action, string name, int level)
    {
        if (!enable) return;

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "action", action.ToString() },
            { "hero_name", name },
            { "hero_level", level },
        };
        ThinkingAnalyticsAPI.Track("hero_op", properties);
    }
    public enum CHAPTER_ACTION
    {
        START,
        CONTINUE,
        COMPLETE,
        FAILURE,
        GIVE_UP,
    }
    public void ChapterOp(CHAPTER_ACTION action, CPScript cp)
    {
        if (!enable) return;

        List<string> techs = new List<string>();
        // Only the tech names are sent, in cp.hero_techs order.
        foreach (var tech in cp.hero_techs)
        {
            techs.Add(tech.sd.name);
        }

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "action", action.ToString() },
            { "chapter_id", cp.cp_logic.sd_chapter.name },
            { "completed_level", cp.cp_logic.level_completed },
            { "hero_id", cp.heroData.sd_hero.name },
            { "diff", cp.diff_ind},
            { "tech_list", techs},
        };
        ThinkingAnalyticsAPI.Track("cp_op", properties);
    }
    public enum LEVEL_ACTION
    {
        START,
        WIN,
        LOSE,
    }
    public void LevelOp(LEVEL_ACTION action, LevelData ld)
    {
        if (!enable) return;

        //启用hero情况
        SaveData_Hero heroData = SingletonCMN<GlobalObject>.self.AcquireData_Hero(ld.cpscript.heroData.sd_hero.name);


        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "action", action.ToString() },
            { "level_play_id", ld.play_id },
            { "chapter_id", ld.cpscript.cp_logic.sd_chapter.name },
            { "diff", ld.cpscript.diff_ind},
            { "level_id", ld.sd_level.name },
            { "map_id", ld.map_name },
            { "hero_id", ld.cpscript.heroData.sd_hero.name },
            { "hero_level", heroData.hero_level },
            { "hero_exp", heroData.hero_exp },
            { "ghp", ld.cpscript.ghp_cur },
            { "main_mission_progress", ld.main_mission_progress },
            { "side_mission_progress", ld.side_mission_progress },
            { "side_mission_times", ld.side_mission_times },
            { "unit_created", ld.unit_created },
            { "unit_killed", ld.unit_killed },
            { "unit_lost", ld.unit_lost },
            { "resource_point_lost", ld.resource_point_lost },
            { "matel_get", ld.metal_get },
            { "matel_used", ld.metal_used },
            { "items_get", ld.item_get },
            { "item_used", ld.item_used },
            { "level_play_time", ld.level_play_time },
        };

        ThinkingAnalyticsAPI.Track("level_op", properties);

        // Every level event, START included, also bumps total_level_play_times through
        // UpdateUserLevelInfo.
        UpdateUserLevelInfo();
    }
    public enum ITEM_GET_ACTION
    {
        BUY,
        PICk_UP,
        INSTANT,
        USE,
    }
    public void ItemEvent(ITEM_GET_ACTION act, EqCmd item)
    {
        if (!enable) return;

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "level_play_id", STG.level_data.play_id },
            { "action", act.ToString() },
            { "item_id", item.sd.name },
        };
        ThinkingAnalyticsAPI.Track("item_event", properties);
    }
    public enum TECH_GET_ACTION
    {
        FIXED,
        REWARD,
        CHOOSE,
    }
    public void TechReward(TECH_GET_ACTION act, SD_Tech tech)
    {
        if (!enable) return;
        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "action", act.ToString() },
            { "tech_id", tech.name },
        };
        ThinkingAnalyticsAPI.Track("tech_reward_get", properties);
    }
    public enum PURCHASE_ACTION
    {
        PURCHASE,
        LEAVE,
    }
    public enum PURCHASE_SCENE
    {
        NONE,
        LEVEL_COMPLETE,
        CP1,
        MAINMENU,
        CHAPTER_SEL,
        HERO_SEL,
        FIRST_IN,//游戏开始第一次进入
    }
    public void Purchase(
        PURCHASE_ACTION act,
        PURCHASE_SCENE scene,
        float time
    )
    {
        if (!enable) return;
        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "action", act.ToString() },
            { "user_case", scene.ToString() },
            { "stay_time", time },
        };
        ThinkingAnalyticsAPI.Track("purchase", properties);


        // Only a PURCHASE writes user properties; LEAVE is tracked as an event alone.
        UpdatePurchaseInfo((act == PURCHASE_ACTION.PURCHASE), DateTime.Now);
    }
    public void UpdatePurchaseInfo(bool purchased, DateTime time)
    {
        if (!enable) return;
        if (!purchased) return;
        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "purchased", purchased },
            { "purchase_time", time },
        };
        ThinkingAnalyticsAPI.UserSet(properties);
    }
    public void SetUserBaseInfo()
    {
        if (!enable) return;
        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "device_id", GetDeviceID() },
            { "channel_id", "GooglePlay" },
        };
        // UserSetOnce keeps values already stored for the player. This channel_id is the fixed
        // "GooglePlay", unlike the computed super property.
        ThinkingAnalyticsAPI.UserSetOnce(properties);

        Dictionary<string, object> properties2 = new Dictionary<string, object>
        {
            { "client_version", Application.version },
            { "network_type", Application.internetReachability },
            { "platform", Application.platform },
        };
        // UserSet overwrites, so version, network and platform always reflect the latest login.
        ThinkingAnalyticsAPI.UserSet(properties2);
    }

    public void UpdateUserChapterInfo()
    {
        if (!enable) return;
        List<int> chapter_status = new List<int>();
        // One progress value per chapter, in dictionary order.
        foreach (var chapter_data in SDBase<SD_Chapter>.dic.Values)
        {
            chapter_status.Add(ConstData.GetChapterProgress(chapter_data.name));
        }

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "chapter_states", chapter_status },
        };
        ThinkingAnalyticsAPI.UserSet(properties);
    }

    public void UpdateUserLevelInfo()
    {
        if (!enable) return;

        ThinkingAnalyticsAPI.UserAdd("total_level_play_times", 1);

        // Needs a current campaign; a null cur_compaign throws on the reads below.
        CPScript cp = SingletonCMN<GlobalObject>.self.cur_compaign;
        List<int> hero_level = new List<int>();
        List<float> hero_exp = new List<float>();
        // Parallel lists: index i of hero_levels and hero_exp describe the same hero.
        foreach (var sdhero in SingletonCMN<GlobalObject>.self.main.dic_hero.Values)
        {
            hero_level.Add(sdhero.hero_level);
            hero_exp.Add(sdhero.hero_exp);
        }

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "hero_levels", hero_level},
            { "hero_exp", hero_exp},
            { "cur_cp_chapter", cp.cp_logic.sd_chapter.name },
            { "cur_cp_level_completed", cp.cp_logic.level_completed},
            { "cur_cp_diff", cp.diff_ind},
            { "cur_cp_hero_id", cp.heroData.sd_hero.name },
        };
        ThinkingAnalyticsAPI.UserSet(properties);
    }
    public void UpdateUserTutorialProgress()
    {
        if (!enable) return;

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "tut_step", SingletonCMN<GlobalObject>.self.main.tut_completed_levels },
        };
        ThinkingAnalyticsAPI.UserSet(properties);
    }

    public void UpdateLoginInfo(DateTime last_time)
    {
        if (!enable) return;
        Dictionary<string, object> properties1 = new Dictionary<string, object>
        {
            { "first_login_time", DateTime.Now },
        };
        // Only the first call ever stores first_login_time; last_login_time is overwritten each
        // call.
        ThinkingAnalyticsAPI.UserSetOnce(properties1);

        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { "last_login_time", DateTime.Now },
        };
        ThinkingAnalyticsAPI.UserSet(properties);

        // Only calendar dates are compared. Last login 23:50 yesterday and now 00:10 give i = 1
        // and add to the streak. A gap of 2 or more days unsets the streak and restarts it at 1.
        // The same day (i = 0) changes neither day counter.
        DateTime yester = new DateTime(last_time.Year, last_time.Month, last_time.Day);
        DateTime today = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
        TimeSpan ts = new TimeSpan(today.Ticks - yester.Ticks);

        int i = ts.Days;
        if (i == 1)
        {
            ThinkingAnalyticsAPI.UserAdd("continuous_login_day", 1);
        }
        else if(i > 1)
        {
            ThinkingAnalyticsAPI.UserUnset("continuous_login_day");
            ThinkingAnalyticsAPI.UserAdd("continuous_login_day", 1);
        }
        if(i > 0)
        {
            ThinkingAnalyticsAPI.UserAdd("total_login_day", 1);
        }
        ThinkingAnalyticsAPI.UserAdd("total_online_time", new TimeSpan(today.Ticks - yester.Ticks).Seconds);
    }

}

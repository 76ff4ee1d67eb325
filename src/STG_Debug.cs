/*
 * Debug-only keyboard cheats for the battle scene, along with public tunables and process-wide
 * static switches. Start disables the component unless GlobalObject.self.allow_debug is set.
 * Update then polls keys each frame and acts directly on the STG.self singleton: it kills
 * buildings, units or the hero, adds equipment charges, changes Unity or game time scale, grants
 * resources, and toggles god mode and capture mode. Only CMDReset checks that STG.self exists; the
 * other key handlers assume a running battle.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

#region debug
public class STG_Debug : MonoBehaviour
{
    public bool dam_verbose = true;
    public float battle_dam_mul = 1;
    public bool pause_logic_time = false;
    /// <summary>
    /// Static, so pressing G toggles it for the whole process rather than for one instance.
    /// </summary>
    public static bool mode_god = false;

    public string debug_player_unit = "";
    public string debug_monster_unit = "";

    public static bool use_debug_button = true;
    public static bool use_quick_build = false;
    public static bool use_sleep = false;
    public static bool use_fow = true;
    public static bool use_ampilfy = true;
    public static bool use_ani_culling = true;
    public static bool set_ani_off = false;
    public static bool skip_intro = false;
    public static bool hide_debug_btn = true;
    public static bool use_debug_info = false;

    public static bool is_capture_mod = false;

    /// <summary>
    /// Shown by the T key, so it has to be assigned in the inspector before T is pressed.
    /// </summary>
    public UI_Panel_UnitDebug super_debug;

    void Start()
    {
        enabled = GlobalObject.self.allow_debug;
    }

    void Awake()
    {
    }

    /// <summary>
    /// Grants one extra charge to every non-null entry in the skill, building, item and hero
    /// equipment collections. It adds rather than refills, so repeated presses of S keep stacking
    /// charges. It returns early when no battle instance exists.
    /// </summary>
    public static void CMDReset()
    {
        if (STG.self == null)
            return;
        foreach (var c in STG.self.eq_skill)
        {
            if (c != null) c.charger.charges += 1;
        }

        foreach (var c in STG.self.eq_bd)
        {
            if (c != null) c.charger.charges += 1;
        }

        foreach (var c in STG.self.eq_item)
        {
            if (c != null) c.charger.charges += 1;
        }

        foreach (var c in STG.self.eq_hero)
        {
            if (c != null) c.charger.charges += 1;
        }
    }

    private Beam battle_test_beam;

    void Update()
    {
        if (!GlobalObject.self.allow_debug)
            return;

        if (Input.GetKeyDown(KeyCode.Pause))
        {
            SingletonCMN<UI_Manager>.self.GetWindow<UIPOPUP_Debug>("pop_debug", false).Show();
        }

        if (Input.GetKeyDown(KeyCode.Delete))
        {
            // The mouse world point is snapped to a grid key, and the ContainsKey check stops
            // clicks off the map from throwing.
            var pos = STG.toGrid(STG.getMouseWP());
            if (STG.self.map_manager.dic_tiles.ContainsKey(pos))
            {
                var bd = STG.self.map_manager.dic_tiles[pos].bd;
                if (bd != null)
                    bd.Die(true);
            }
        }

        if (Input.GetKeyDown(KeyCode.D))
        {
            // Walks backward so the indices stay valid if Die removes the unit from the list
            // during the loop.
            for (int i = STG.self.command.units.Count - 1; i >= 0; i--)
            {
                STG.self.command.units[i].Die(true);
            }
        }

        if (Input.GetKeyDown(KeyCode.S))
            CMDReset();

        // LeftControl splits J into two exclusive actions: plain J toggles capture mode, and
        // Ctrl+J saves a screenshot at twice the screen resolution with a random suffix from 0 to
        // 9998.
        if (Input.GetKeyDown(KeyCode.J) && !Input.GetKey(KeyCode.LeftControl))
            SwitchCaptureMode();

        if (Input.GetKeyDown(KeyCode.J) && Input.GetKey(KeyCode.LeftControl))
            ScreenCapture.CaptureScreenshot("ss" + Random.Range(0, 9999) + ".png", 2);

        if (Input.GetKeyDown(KeyCode.O))
        {
            // The experience granted scales with level: at hero level 2, one press adds 10 * 3 =
            // 30.
            STG.self.hero_level_manager.InterfaceAddExp(10 * (STG.self.hero_level_manager.hero_level + 1));
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            super_debug.Show();
        }

        if (Input.GetKeyDown(KeyCode.K))
        {
            Pickable.GenPickable(STG.getMouseWP());
        }

        // Left Shift selects STG.game_time_scale, otherwise Unity's Time.timeScale; the four keys
        // below share this split.
        if (Input.GetKeyDown(KeyCode.Home))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                STG.game_time_scale = 1.0f;
                Debug.Log("GameTime: " + STG.game_time_scale);
            }
            else
            {
                Time.timeScale = 1.0f;
                Debug.Log("UnityTime: " + Time.timeScale);
            }
        }

        if (Input.GetKeyDown(KeyCode.End))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                // A tiny nonzero value is used instead of zero so that PageUp can still multiply
                // it back up; Home restores exactly 1.
                STG.game_time_scale = 0.0001f;
                Debug.Log("GameTime: " + STG.game_time_scale);
            }
            else
            {
                Time.timeScale = 0.0001f;
                Debug.Log("UnityTime: " + Time.timeScale);
            }
        }

        // Scales compound: starting from 1, two PageUp presses give 2.25, and one PageDown then
        // gives 1.125.
        if (Input.GetKeyDown(KeyCode.PageUp))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                STG.game_time_scale *= 1.5f;
                Debug.Log("GameTime: " + STG.game_time_scale);
            }
            else
            {
                Time.timeScale *= 1.5f;
                Debug.Log("UnityTime: " + Time.timeScale);
            }
        }

        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            if (Input.GetKey(KeyCode.LeftShift))
            {
                STG.game_time_scale *= 0.5f;
                Debug.Log("GameTime: " + STG.game_time_scale);
            }
            else
            {
                Time.timeScale *= 0.5f;
                Debug.Log("UnityTime: " + Time.timeScale);
            }
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            // The cd_rate change below runs even when no hero unit is alive.
            if (STG.self.hero_unit != null)
            {
                STG.self.hero_unit.Die(true);
            }

            STG.level_data.temp_hero.cmd_hero_unit.charger.cd_rate.CreateMod(ModAction.SET, 0);
        }

        if (Input.GetKeyDown(KeyCode.M))
        {
            STG.self.event_cam.Show(STG.self.player_base_pos);
        }

        if (Input.GetKeyDown(KeyCode.N))
        {
            STG.self.ui.imp_note.Show("损失时空水晶", "失去全部水晶时游戏将会结束", true);
        }

        // The beam is released only on key-up of B and only when one is held; the field is then
        // cleared so it cannot be released twice.
        if (Input.GetKeyUp(KeyCode.B))
        {
            if (battle_test_beam != null)
            {
                battle_test_beam.Release();
                battle_test_beam = null;
            }
        }

        if (Input.GetKeyDown(KeyCode.F))
        {
            STG.self.metal += 1000;
            STG.self.eng += 10;
            // Each press stacks another ADD modifier of 3 on builders, max_eng and max_pop, on top
            // of the direct metal and eng increments.
            STG.self.builders.CreateMod(ModAction.ADD, 3);
            STG.self.max_eng.CreateMod(ModAction.ADD, 3);
            STG.self.max_pop.CreateMod(ModAction.ADD, 3);
            Debug.Log("DEBUG: Rich!");
        }

        if (Input.GetKeyDown(KeyCode.G))
        {
            mode_god = !mode_god;
            Debug.Log("DEBUG: God Mode=" + mode_god);
        }
    }

    /// <summary>
    /// Flips is_capture_mod and rebuilds the main camera culling mask. The two masks differ only in
    /// the FUI layer, which is hidden while capturing, and the common UI elements are hidden with
    /// it. Calling this twice returns to the normal view.
    /// </summary>
    public void SwitchCaptureMode()
    {
        is_capture_mod = !is_capture_mod;
        if (is_capture_mod)
        {
            Camera.main.cullingMask = LayerMask.GetMask("Default", "TrasparentFX", "Ignore Raycast", "Water",
                "BOTH", "PLAYER", "MONSTER", "OTHER");
        }
        else
        {
            Camera.main.cullingMask = LayerMask.GetMask("Default", "TrasparentFX", "Ignore Raycast", "Water",
                "BOTH", "PLAYER", "MONSTER", "OTHER", "FUI");
        }

        STG.self.ui.SetCommonElements(!is_capture_mod);
    }
}
#endregion

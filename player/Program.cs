// The start: builds the game's scenes from a table of root controllers (Unity's scenes are not in
// the project), runs the stand-in engine's loop and takes typed lines from stdin as a person plays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    // Scene name -> root objects, each a list of the controller classes on it (read off the code);
    // "-" before the first class: the object starts inactive (a window the code shows);
    // "RectTransform": a UI object. A root "Main Camera" puts its classes on the scene's camera, a
    // root "Canvas/name" is a UI object of that name under the scene's canvas.
    public static readonly Dictionary<string, string[][]> Scenes = new Dictionary<string, string[][]>
    {
        ["CONFIG_SEL"] = new[] { new[] { "CONFIG_SEL" } },
        ["MAIN"] = new[] { new[] { "MAINMENU" }, new[] { "-UI_WINDOW", "UI_MAIN_COVER" }, new[] { "-UI_MAIN_Menu" }, new[] { "-UI_MAIN_NEW_CP" }, new[] { "BenchTest_Button" },
            new[] { "-UI_MAIN_HeroList" }, new[] { "-UI_MAIN_CmdList" } },
        ["CPMENU"] = new[] { new[] { "CPMENU" }, new[] { "-UI_CP_LevelInfo" }, new[] { "-UI_CP_LEVEL_RESULT" }, new[] { "-UI_CP_Complete" } },
        ["LOADING"] = new[] { new[] { "SCENE_Loading" } },
        ["STG"] = new[] { new[] { "Main Camera", "CameraControl" }, new[] { "Canvas/ui", "STGUI" }, new[] { "STG", "STG_Debug", "STG_Command", "STG_Pool", "STG_UnitManager", "STG_BossManager", "STG_MapManager", "STG_Input", "STG_HeroLevel" }, new[] { "TEMP_BD_SEL" } },
        ["MAPED"] = new[] { new[] { "-ISLED_FILE_POP" }, new[] { "ISLED_ToolList" }, new[] { "TerrainRender_NEW" }, new[] { "MapEd" }, new[] { "IslandEdUI" }, new[] { "UI_MapGen", "RectTransform" } },
        ["EXT_SOUND"] = new[] { new[] { "SCENE_LoadExtSound" } },
        ["TIME_CHECK"] = new[] { new[] { "SceneTimeCheck" } },
        ["UNIT_PHOTO"] = new[] { new[] { "UNIT_PHOTO" } },
        ["TestBTree"] = new[] { new[] { "TestBTree" } },
        ["TestSPM"] = new[] { new[] { "TestSPM", "SpriteMerge" } },
        ["TestCompression"] = new[] { new[] { "TestCompression" } },
    };

    // What the scenes' inspectors hold that the game's code needs ("Class" -> "field=values", see
    // Engine.Wire, "child/path/Class", "child/path/-": that child starts inactive, a window or
    // panel the code shows, or "child/path>Class.Method": a button there (the one it holds, or a
    // new one) that the scene wired to that handler of the scene's Class; a hotkey on such a
    // button: "child/path/ButtonTrigger" after it and "ButtonTrigger@child" -> "key=HOTKEY").
    public static readonly Dictionary<string, string[]> Inspector = new Dictionary<string, string[]>
    {
        ["VideoListPlayer"] = new[] { "videos=menu_video_0,menu_video_1,menu_video_2" },
        ["NetTime"] = new[] { "year=2021", "month=1", "day=1" }, // the demo's deadline (the value is lost: a past date)
        ["UI_POP_HERO"] = new[] { "page_cmd/UI_HERO_INFO_CMD", "page_intro/UI_HERO_INFO_INTRO", "page_tech/UI_HERO_INFO_TECH",
            "pages=page_cmd,page_intro,page_tech", "tab_btns=tab_cmd,tab_intro,tab_tech" },
        // MapEd's own children are the map's objects (ClearData destroys them): its scene parts lie elsewhere.
        ["MapEd"] = new[] { "tp_obj_sel_box=/MapEd_parts/tp_obj_sel_box", "sel_box=/MapEd_parts/sel_box", "FUI_GRID=/MapEd_parts/FUI_GRID",
            "cate_drop_down=/MapEd_parts/cate_drop_down", "amplify=/Main Camera" },
        ["UI_CP_LevelInfo"] = new[] { "btn_levels=btn_level_0,btn_level_1,btn_level_2,btn_level_3" },
        ["UI_MAIN_ChapterSelect"] = new[] { "btns_diff=part_diff_sel/diff_0,part_diff_sel/diff_1,part_diff_sel/diff_2",
            "img_diff_lock=part_diff_sel/diff_0/lock,part_diff_sel/diff_1/lock,part_diff_sel/diff_2/lock",
            "txt_diff_lock=part_diff_sel/diff_0/txt,part_diff_sel/diff_1/txt,part_diff_sel/diff_2/txt", "mc_diff_lock=part_diff_sel/diff_0,part_diff_sel/diff_1,part_diff_sel/diff_2" },
        ["UI_MAIN_CHAPTER_OPTION"] = new[] { "txt_chapter=btn_select/txt_chapter" },
        ["Localized_MulSp"] = new[] { "sps=sprite_0,sprite_1" },
        ["STGUI"] = new[] { "bottom_area_layouts=layout_0,layout_1,layout_2", "game_end/-", "new_cmd/-",
            "btn_hero/UI_STG_HERO_BTN", "btn_hero>UI_STG_HERO_BTN.OnClick", "btn_hero/ButtonTrigger",
            "drag_bar_text=DRAG_BAR/drag_bar_text" },
        ["UI_STG_BOTTOM"] = new[] { "ui_preset_skill=skill", "ui_preset_troop=troop", "ui_preset_bd=bd", "ui_item=item",
            "tab_troop>UI_STG_BOTTOM.OnBtn_Troop", "tab_troop/ButtonTrigger", "tab_bd>UI_STG_BOTTOM.OnBtn_BD", "tab_bd/ButtonTrigger",
            "tab_skill>UI_STG_BOTTOM.OnBtn_Skill", "tab_skill/ButtonTrigger", "tab_item>UI_STG_BOTTOM.OnBtn_Item", "tab_item/ButtonTrigger" },
        ["STGUI_Minimap"] = new[] { "btn_troop>STGUI_Minimap.OnClk_CamPos_Troop", "btn_troop/ButtonTrigger", "btn_base>STGUI_Minimap.OnClk_CamPos_Base", "btn_base/ButtonTrigger" },
        ["ButtonTrigger@tab_troop"] = new[] { "key=CMD_TROOP" },
        ["ButtonTrigger@tab_bd"] = new[] { "key=CMD_BUILD" },
        ["ButtonTrigger@tab_skill"] = new[] { "key=CMD_SKILL" },
        ["ButtonTrigger@tab_item"] = new[] { "key=CMD_ITEM" },
        ["ButtonTrigger@btn_troop"] = new[] { "key=CAM_TROOP" },
        ["ButtonTrigger@btn_base"] = new[] { "key=CAM_HOME" },
        ["ButtonTrigger@btn_hero"] = new[] { "key=CAM_HERO" },
        ["UI_STG_BTM_GENERAL"] = new[] { "btn_list=list" },
        ["UI_STG_BTM_GENERAL@skill"] = new[] { "mode=SKILL" },
        ["UI_STG_BTM_GENERAL@troop"] = new[] { "mode=TROOP" },
        ["UI_STG_BTM_GENERAL@bd"] = new[] { "mode=BD" },
        ["UI_STG_BTM_GENERAL@item"] = new[] { "mode=ITEM" },
        ["CONFIG_SEL"] = new[] { "pop_box_new_profile/-", "pop_box_load/-" },
        ["STG_Debug"] = new[] { "super_debug/-" },
        ["STGUI_TOP"] = new[] { "debug_info/-" },
        ["TEMP_BD_SEL"] = new[] { "sr=sprite", "msp=sprite" },
        ["IslandEdUI"] = new[] { "pop_mapInfo/-" },
        ["UI_MAIN_Menu"] = new[] { "btn_heroes>UI_MAIN_HeroList.Show", "btn_cmds>UI_MAIN_CmdList.Show" },
        ["UI_MAIN_HeroList"] = new[] { "hero_complex=hero_complex", "auto_stack=true", "btn_close>UI_MAIN_HeroList.TryHideAndPop" },
        ["UI_HERO_COMPLEX"] = new[] { "hero_info=hero_info", "btn_confirm_wide=hero_info/btn_confirm_wide", "btn_confirm_tall=hero_info/btn_confirm_tall",
            "btn_purchase_wide=hero_info/btn_purchase_wide", "btn_purchase_tall=hero_info/btn_purchase_tall" },
        ["UI_MAIN_CmdList"] = new[] { "cmd_display=cmd_display", "auto_stack=true", "btn_close>UI_MAIN_CmdList.TryHideAndPop" },
        ["UI_CMD_DISPLAY@cmd_display"] = new[] { "btn_list_pool=list" },
    };

    // The buttons the scenes wire to a handler ("Class.Method" -> its button, a field of the class or
    // a child of its object; "a,b": either of two), where the code sets the button's state: a `call`
    // of the handler goes through the button, as a person's click does.
    public static readonly Dictionary<string, string> Wired = new Dictionary<string, string>
    {
        ["UI_MAIN_COVER.OnClk_Start"] = "back_drop",
        ["UIPOPUP_General.OnClk_Btn1"] = "btn1",
        ["UIPOPUP_General.OnClk_Btn2"] = "btn2",
        ["UI_MAIN_Menu.OnBtn_Continue"] = "btn_continue",
        ["UI_MAIN_Menu.OnBtn_BuyFormalEdition"] = "btn_buy",
        ["UI_HERO_COMPLEX.OnBtn_Confirm"] = "btn_confirm_wide,btn_confirm_tall",
        ["UI_HERO_COMPLEX.OnBtn_Purchase"] = "btn_purchase_wide,btn_purchase_tall",
        ["UI_CP_POP_PAUSE_MENU.OnClk_Restart"] = "btn_restart",
        ["UI_CP_POP_PAUSE_MENU.OnClk_GiveUpCP"] = "btn_give_cp",
        ["UI_CP_POP_PAUSE_MENU.OnCli_Skip_TUT"] = "btn_skip_tut_level",
        ["UI_CP_POP_PAUSE_MENU.OnCli_Skip_Campaign"] = "btn_skip_tut_cp",
        ["UI_CP_LEVEL_RESULT.OnClk_Continue"] = "btn_next",
        ["SCENE_Loading.OnClk_Continue"] = "btn_continue",
        ["UI_STG_GAMEEND.Btn_Restart"] = "btn_restart",
        ["UI_MAIN_PAUSE.OnBtn_Debug"] = "btn_debug",
        ["UI_CP_POP_PAUSE.OnBtn_Debug"] = "btn_debug",
        ["STGUI_Minimap.OnClk_CamPos_Base"] = "btn_base",
    };

    // What lies over the screen so that a person can't reach what is drawn under it ("Class" -> its
    // fields holding a cover). Besides these, a window that UI_Manager opens on its canvas (a popup)
    // has a back drop over all drawn before it; the achievement notice only slides in.
    public static readonly Dictionary<string, string[]> Covers = new Dictionary<string, string[]>
    {
        ["CONFIG_SEL"] = new[] { "loading", "black" },
    };

    // What the CONFIG_SEL scene's inspector holds (silent_select: the release path).
    public static string Channel = "Steam";
    public static bool Silent = true;

    public static int Main(string[] args)
    {
        int rc = Start(args);
        if (rc != 0) return rc;
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Command(line.Trim()); }
            catch (Exception e) { Console.WriteLine("! " + ((e as TargetInvocationException)?.InnerException ?? e)); }
        }
        Console.WriteLine(Engine.QuitRequested ? "[player] quit" : "[player] end of input");
        return 0;
    }

    // The arguments, dataPath and the first scene. The release start (CONFIG_SEL as a build runs it)
    // alone uses the channel's install folder <data>/<channel>; the developer screen (--dev) and every
    // scene started with --scene are the editor's runs and use <data>/editor.
    public static int Start(string[] args)
    {
        string scene = null, data = "player-data";
        bool dev = false;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--dev": dev = true; break;
                case "--scene": scene = args[++i]; break;
                case "--channel": Channel = args[++i]; break;
                case "--data": data = args[++i]; break;
                default: Console.Error.WriteLine("usage: player [--dev] [--scene NAME] [--channel NAME] [--data DIR]"); return 2;
            }
        }
        Silent = !dev;
        var dir = Path.GetFullPath(Path.Combine(data, dev || scene != null ? "editor" : Channel));
        Directory.CreateDirectory(dir);
        Application.dataPath = dir;
        Engine.BuildScene = BuildScene;
        Engine.Inspector = Inspect;
        SceneManager.LoadScene(scene ?? "CONFIG_SEL");
        Engine.Step();
        return 0;
    }

    public static void BuildScene(string name)
    {
        if (!Scenes.TryGetValue(name, out var roots)) { Debug.LogError("[player] no scene " + name); return; }
        var canvas = new GameObject("Canvas", typeof(RectTransform)) { tag = "CANVAS" };
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>().orthographic = true;
        var made = new List<GameObject>();
        foreach (var root in roots)
        {
            bool on_cam = root[0] == "Main Camera", in_canvas = root[0].StartsWith("Canvas/");
            var go = on_cam ? cam : in_canvas ? new GameObject(root[0].Substring("Canvas/".Length), typeof(RectTransform)) : new GameObject(root[0].TrimStart('-'));
            go.SetActive(false);
            if (in_canvas) go.transform.SetParent(canvas.transform, false);
            foreach (var cls in root.Skip(on_cam || in_canvas ? 1 : 0).Select(x => x.TrimStart('-')))
            {
                var t = cls == "RectTransform" ? typeof(RectTransform) : Type.GetType(cls + ", Game");
                if (t == null) { Debug.LogError("[player] class not in the build: " + cls); continue; }
                var c = go.AddComponent(t);
                if (cls == "CONFIG_SEL")
                {
                    t.GetField("target_channel").SetValue(c, Enum.Parse(t.GetField("target_channel").FieldType, Channel));
                    t.GetField("silent_select").SetValue(c, Silent);
                }
            }
            if (!root[0].StartsWith("-")) made.Add(go);
        }
        foreach (var go in made) go.SetActive(true);
    }

    public static void Inspect(Component c)
    {
        // "Class" holds for every instance, "Class@object" for the one on that object.
        foreach (var key in new[] { c.GetType().Name, c.GetType().Name + "@" + c.gameObject.name })
            if (Inspector.TryGetValue(key, out var values))
                foreach (var v in values)
                    if (v.EndsWith("/-")) Engine.Child(c, v.Substring(0, v.Length - 2)).SetActive(false);
                    else if (v.Contains('>')) Engine.Child(c, v.Substring(0, v.IndexOf('>'))).GetComponent<Button>().onClick.AddListener(() => Handler(v.Substring(v.IndexOf('>') + 1)));
                    else if (v.IndexOf('=') < 0) Engine.Child(c, v.Substring(0, v.LastIndexOf('/'))).AddComponent(Type.GetType(v.Substring(v.LastIndexOf('/') + 1) + ", Game"));
                    else Engine.Wire(c, v.Substring(0, v.IndexOf('=')), v.Substring(v.IndexOf('=') + 1));
    }

    // "Class.Method": the handler on the scene's instance of Class, shown or hidden, with its defaults.
    static void Handler(string spec)
    {
        var t = Type.GetType(spec.Substring(0, spec.LastIndexOf('.')) + ", Game");
        var o = Engine.AllObjects().SelectMany(g => g.GetComponents(t)).First();
        var m = t.GetMethods().First(x => x.Name == spec.Substring(spec.LastIndexOf('.') + 1));
        m.Invoke(o, m.GetParameters().Select(p => p.DefaultValue).ToArray());
    }

    public static void Command(string line)
    {
        if (line.Length == 0 || line.StartsWith("#")) return;
        var parts = line.Split(' ', 2);
        string arg = parts.Length > 1 ? parts[1].Trim() : null;
        switch (parts[0])
        {
            case "click": Click(arg); Engine.Step(); break;
            case "call": Call(arg); Engine.Step(); break;
            case "type": Type_(arg); Engine.Step(); break;
            case "key": foreach (var k in arg.Split('+')) Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), k, true)); Engine.Step(); break;
            case "mouse": Engine.MoveMouse(new Vector2(float.Parse(arg.Split(' ')[0]), float.Parse(arg.Split(' ')[1]))); Engine.Step(); break;
            case "frames": Engine.Run(int.Parse(arg)); break;
            case "wait": // S seconds of real time, a frame each 1/60 s (for what waits on the network or disk)
                for (var end = DateTime.Now.AddSeconds(double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); DateTime.Now < end && !Engine.QuitRequested; System.Threading.Thread.Sleep(16)) Engine.Step();
                break;
            case "set": Set(arg.Substring(0, arg.IndexOf(' ')), arg.Substring(arg.IndexOf(' ') + 1)); Engine.Step(); break;
            case "screen": Console.Write(Screen_()); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("! commands: click NAME | call Class[N]|Class@TEXT.Method [arg] | type FIELD TEXT | set SLIDER VALUE | key KEY[+KEY] | mouse X Y | frames N | wait SECONDS | screen | quit"); break;
        }
    }

    static string ShownText(GameObject go)
    {
        var t = go.GetComponentsInChildren<TMPro.TMP_Text>().Select(x => x.text)
            .Concat(go.GetComponentsInChildren<Text>().Select(x => x.text)).Concat(go.GetComponents<TMPro.TMP_InputField>().Select(x => x.text)).FirstOrDefault(s => !string.IsNullOrEmpty(s));
        return t ?? "";
    }

    // An object the mouse clicks through its collider (Unity sends it OnMouseDown/OnMouseUp).
    static bool Mouse(GameObject go) => go.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null);

    // The covers now over the screen, each with its place in the draw order (roots: the root objects
    // in order, which that place is counted from).
    sealed class CoverSet
    {
        public List<GameObject> roots;
        public List<(GameObject go, List<int> key)> list;
    }

    // The objects the Covers table names, and each popup's back drop (the window's own object).
    static CoverSet ActiveCovers()
    {
        var roots = Engine.AllObjects().Where(g => g.transform.parent == null).ToList();
        var covers = new List<GameObject>();
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy))
            foreach (var c in go.GetComponents<MonoBehaviour>())
            {
                if (c is UI_WINDOW && !(c is UI_POP_ACH) && go.transform.parent != null && go.transform.parent.GetComponents<Canvas>().Length > 0) covers.Add(go);
                if (!Covers.TryGetValue(c.GetType().Name, out var fields)) continue;
                foreach (var f in fields)
                {
                    var v = c.GetType().GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(c);
                    var cover = v as GameObject ?? (v as Component)?.gameObject;
                    if (cover != null && cover.activeInHierarchy) covers.Add(cover);
                }
            }
        return new CoverSet { roots = roots, list = covers.Select(c => (c, DrawKey(c, roots))).ToList() };
    }

    // Draw order: the scene's own objects first (in Unity they lie in the scene's canvas, before the
    // windows UI_Manager adds to it), then that canvas (tagged CANVAS), then the SDKs' own canvases
    // by sorting order; then down the tree.
    static List<int> DrawKey(GameObject go, List<GameObject> roots)
    {
        var key = new List<int>();
        var t = go.transform;
        for (; t.parent != null; t = t.parent)
        {
            int i = 0;
            while (t.parent.GetChild(i) != t) i++;
            key.Insert(0, i);
        }
        var cv = t.GetComponents<Canvas>().FirstOrDefault();
        key.InsertRange(0, new[] { cv == null ? 0 : t.CompareTag("CANVAS") ? 1 : 2, cv == null ? 0 : cv.sortingOrder, roots.IndexOf(t.gameObject) });
        return key;
    }

    static bool Before(List<int> a, List<int> b)
    {
        for (int i = 0; i < Math.Min(a.Count, b.Count); i++) if (a[i] != b[i]) return a[i] < b[i];
        return a.Count < b.Count;
    }

    // The active cover drawn over go (one that go neither holds nor lies in), or null.
    static GameObject CoverOver(GameObject go, CoverSet covers)
    {
        if (covers.list.Count == 0) return null;
        var key = DrawKey(go, covers.roots);
        return covers.list.FirstOrDefault(c => !go.transform.IsChildOf(c.go.transform) && !c.go.transform.IsChildOf(go.transform) && Before(key, c.key)).go;
    }

    public static void Click(string name)
    {
        // "NAME#N": the N-th (from 1) of several alike.
        int nth = 1, h = name.LastIndexOf('#');
        if (h > 0 && int.TryParse(name.Substring(h + 1), out nth)) name = name.Substring(0, h); else nth = 1;
        var covers = ActiveCovers();
        GameObject covered = null;
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy))
        {
            if (go.name != name && ShownText(go) != name) continue;
            var b = go.GetComponents<Button>().FirstOrDefault();
            var t = go.GetComponents<Toggle>().FirstOrDefault();
            var inp = go.GetComponents<TMPro.TMP_InputField>().FirstOrDefault(x => x.enabled);
            // A card that takes the pointer itself (IPointerDown/UpHandler): pressed and released.
            var up = go.GetComponents<MonoBehaviour>().OfType<UnityEngine.EventSystems.IPointerUpHandler>().FirstOrDefault();
            if (!(b != null && b.enabled) && !(t != null && t.enabled) && inp == null && up == null && !Mouse(go)) continue;
            // What lies under a cover is out of a person's reach.
            if (CoverOver(go, covers) is GameObject cover) { covered ??= cover; continue; }
            if (--nth > 0) continue;
            if (b != null && b.enabled) { if (!b.IsInteractable()) throw new Exception(name + " is not interactable"); b.onClick.Invoke(); return; }
            if (t != null && t.enabled) { if (!t.IsInteractable()) throw new Exception(name + " is not interactable"); t.isOn = !t.isOn; return; }
            if (inp != null) { inp.ActivateInputField(); return; }
            if (up != null)
            {
                var e = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
                (up as UnityEngine.EventSystems.IPointerDownHandler)?.OnPointerDown(e);
                up.OnPointerUp(e);
                return;
            }
            go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            return;
        }
        throw new Exception(covered != null ? name + " is covered by " + covered.name : "no active button or toggle " + name);
    }

    // The active InputField (or TMP one) whose object name or path end (parent/name) is FIELD gets TEXT, as typed.
    public static void Type_(string spec)
    {
        var parts = spec.Split(' ', 2);
        var covers = ActiveCovers();
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy))
        {
            if (go.name != parts[0] && !(go.transform.parent != null && go.transform.parent.name + "/" + go.name == parts[0])) continue;
            var f = go.GetComponents<InputField>().FirstOrDefault();
            var tf = go.GetComponents<TMPro.TMP_InputField>().FirstOrDefault();
            if ((f != null && f.enabled || tf != null && tf.enabled) && CoverOver(go, covers) is GameObject cover) throw new Exception(parts[0] + " is covered by " + cover.name);
            if (f != null && f.enabled) { f.text = parts.Length > 1 ? parts[1] : ""; f.onEndEdit.Invoke(f.text); return; }
            if (tf != null && tf.enabled) { tf.text = parts.Length > 1 ? parts[1] : ""; tf.onEndEdit.Invoke(tf.text); return; }
        }
        throw new Exception("no active input field " + parts[0]);
    }

    public static void Call(string spec)
    {
        var parts = spec.Split(' ', 2);
        int dot = parts[0].LastIndexOf('.');
        // "Class[N].Method": the N-th active instance (from 0); "Class@TEXT.Method": the one whose
        // object name is TEXT or a shown text begins with it (an item of a list the code builds).
        string cls = parts[0].Substring(0, dot), shown = null;
        int nth = cls.EndsWith("]") ? int.Parse(cls.Substring(cls.IndexOf('[') + 1).TrimEnd(']')) : 0;
        if (cls.EndsWith("]")) cls = cls.Substring(0, cls.IndexOf('['));
        if (cls.Contains('@')) { shown = cls.Substring(cls.IndexOf('@') + 1); cls = cls.Substring(0, cls.IndexOf('@')); }
        var t = Type.GetType(cls + ", Game") ?? throw new Exception("no class " + cls);
        var target = UnityEngine.Object.FindObjectsOfType(t).OfType<Behaviour>()
            .Where(b => b.isActiveAndEnabled && (shown == null || b.gameObject.name == shown || b.GetComponentsInChildren<TMPro.TMP_Text>().Select(x => x.text).Concat(b.GetComponentsInChildren<Text>().Select(x => x.text)).Any(x => x != null && x.StartsWith(shown)))).ElementAtOrDefault(nth)
            ?? throw new Exception("no active " + t.Name + (shown != null ? " " + shown : ""));
        var covers = ActiveCovers();
        if (CoverOver(target.gameObject, covers) is GameObject cover) throw new Exception(t.Name + " is covered by " + cover.name);
        // A handler the scene wires to a button is reached through that button.
        if (Wired.TryGetValue(t.Name + "." + parts[0].Substring(dot + 1), out var wired)
            && !wired.Split(',').Any(f => Reachable(t.GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(target) ?? target.transform.Find(f), covers)))
            throw new Exception(t.Name + "." + parts[0].Substring(dot + 1) + ": its button " + wired + " is inactive, covered or not interactable");
        var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == parts[0].Substring(dot + 1) && x.GetParameters().Length <= (parts.Length > 1 ? 1 : 0) + x.GetParameters().Count(p => p.IsOptional));
        var ps = m.GetParameters().Select((p, i) => i == 0 && parts.Length > 1
            ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, parts[1]) : p.ParameterType == typeof(Vector2) ? Vec(parts[1])
                : Convert.ChangeType(parts[1], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture))
            : p.DefaultValue).ToArray();
        m.Invoke(target, ps);
    }

    // A button a person can press: active, not covered, interactable.
    static bool Reachable(object button, CoverSet covers)
    {
        var go = button as GameObject ?? (button as Component)?.gameObject;
        return go != null && go.activeInHierarchy && CoverOver(go, covers) == null && go.GetComponents<Selectable>().All(x => x.IsInteractable());
    }

    // "x,y": a world point (a tap on the map, as STG.OnTap takes it).
    static Vector2 Vec(string s) => new Vector2(float.Parse(s.Split(',')[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(s.Split(',')[1], System.Globalization.CultureInfo.InvariantCulture));

    // "set NAME VALUE": the active slider NAME moves to VALUE.
    public static void Set(string name, string value)
    {
        var covers = ActiveCovers();
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy && g.name == name))
        {
            var sl = go.GetComponents<Slider>().FirstOrDefault();
            if (sl != null && CoverOver(go, covers) is GameObject cover) throw new Exception(name + " is covered by " + cover.name);
            if (sl != null) { sl.value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture); return; }
        }
        throw new Exception("no active slider " + name);
    }

    public static string Screen_()
    {
        var w = new StringWriter();
        var covers = ActiveCovers();
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy && CoverOver(g, covers) == null))
        {
            string kind = go.GetComponents<Button>().Length > 0 ? "button" : go.GetComponents<Toggle>().Length > 0 ? (go.GetComponents<Toggle>()[0].isOn ? "toggle(on)" : "toggle")
                : go.GetComponents<Slider>().Length > 0 ? "slider " + go.GetComponents<Slider>()[0].value : go.GetComponents<TMPro.TMP_InputField>().Length > 0 ? "input " + go.GetComponents<TMPro.TMP_InputField>()[0].text
                : go.GetComponents<InputField>().Length > 0 ? "input " + go.GetComponents<InputField>()[0].text : Mouse(go) ? "icon" : null;
            string text = string.Join(" | ", go.GetComponents<TMPro.TMP_Text>().Select(x => x.text).Concat(go.GetComponents<Text>().Select(x => x.text)).Where(s => !string.IsNullOrEmpty(s)));
            if (kind != null || text.Length > 0) w.WriteLine($"{kind ?? "text"} {go.name}{(text.Length > 0 ? ": " + text : "")}");
        }
        return w.ToString();
    }
}

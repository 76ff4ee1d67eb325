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
    // Scene name -> root objects, each a list of the controller classes on it (read off the code).
    public static readonly Dictionary<string, string[][]> Scenes = new Dictionary<string, string[][]>
    {
        ["CONFIG_SEL"] = new[] { new[] { "CONFIG_SEL" } },
        ["MAIN"] = new[] { new[] { "MAINMENU" } },
        ["CPMENU"] = new[] { new[] { "CPMENU" } },
        ["LOADING"] = new[] { new[] { "SCENE_Loading" } },
        ["STG"] = new[] { new[] { "STG", "STG_Debug", "STG_Command", "STG_Pool", "STG_UnitManager", "STG_BossManager", "STG_MapManager", "STG_Input", "STG_HeroLevel" } },
        ["MAPED"] = new[] { new[] { "MapEd" }, new[] { "IslandEdUI" }, new[] { "UI_MapGen" } },
        ["EXT_SOUND"] = new[] { new[] { "SCENE_LoadExtSound" } },
        ["TIME_CHECK"] = new[] { new[] { "SceneTimeCheck" } },
        ["UNIT_PHOTO"] = new[] { new[] { "UNIT_PHOTO" } },
        ["TestBTree"] = new[] { new[] { "TestBTree" } },
        ["TestSPM"] = new[] { new[] { "TestSPM" } },
        ["TestCompression"] = new[] { new[] { "TestCompression" } },
        ["TEMP_BD_SEL"] = new[] { new[] { "TEMP_BD_SEL" } },
    };

    // What the scenes' inspectors hold that the game's code needs ("Class" -> "field=values", see
    // Engine.Wire).
    public static readonly Dictionary<string, string[]> Inspector = new Dictionary<string, string[]>
    {
        ["VideoListPlayer"] = new[] { "videos=menu_video_0,menu_video_1,menu_video_2" },
    };

    // What the CONFIG_SEL scene's inspector holds.
    public static string Channel = "Steam";
    public static bool Silent;

    public static int Main(string[] args)
    {
        string scene = "CONFIG_SEL", data = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--scene": scene = args[++i]; break;
                case "--channel": Channel = args[++i]; break;
                case "--silent": Silent = true; break;
                case "--data": data = args[++i]; break;
                default: Console.Error.WriteLine("usage: player [--scene NAME] [--channel NAME] [--silent] [--data DIR]"); return 2;
            }
        }
        Directory.CreateDirectory(data);
        Application.dataPath = Path.GetFullPath(data);
        Engine.BuildScene = BuildScene;
        Engine.Inspector = Inspect;
        SceneManager.LoadScene(scene);
        Engine.Step();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            try { Command(line.Trim()); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        Console.WriteLine(Engine.QuitRequested ? "[player] quit" : "[player] end of input");
        return 0;
    }

    public static void BuildScene(string name)
    {
        if (!Scenes.TryGetValue(name, out var roots)) { Debug.LogError("[player] no scene " + name); return; }
        var canvas = new GameObject("Canvas") { tag = "CANVAS" };
        canvas.AddComponent<Canvas>();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.AddComponent<Camera>().orthographic = true;
        var made = new List<GameObject>();
        foreach (var root in roots)
        {
            var go = new GameObject(root[0]);
            go.SetActive(false);
            foreach (var cls in root)
            {
                var t = Type.GetType(cls + ", Game");
                if (t == null) { Debug.LogError("[player] class not in the build: " + cls); continue; }
                var c = go.AddComponent(t);
                if (cls == "CONFIG_SEL")
                {
                    t.GetField("target_channel").SetValue(c, Enum.Parse(t.GetField("target_channel").FieldType, Channel));
                    t.GetField("silent_select").SetValue(c, Silent);
                }
            }
            made.Add(go);
        }
        foreach (var go in made) go.SetActive(true);
    }

    public static void Inspect(Component c)
    {
        if (!Inspector.TryGetValue(c.GetType().Name, out var values)) return;
        foreach (var v in values) Engine.Wire(c, v.Substring(0, v.IndexOf('=')), v.Substring(v.IndexOf('=') + 1));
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
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Engine.Step(); break;
            case "frames": Engine.Run(int.Parse(arg)); break;
            case "screen": Console.Write(Screen_()); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("! commands: click NAME | call Class.Method [arg] | key KEY | frames N | screen | quit"); break;
        }
    }

    static string ShownText(GameObject go)
    {
        var t = go.GetComponentsInChildren<TMPro.TMP_Text>().Select(x => x.text)
            .Concat(go.GetComponentsInChildren<Text>().Select(x => x.text)).FirstOrDefault(s => !string.IsNullOrEmpty(s));
        return t ?? "";
    }

    public static void Click(string name)
    {
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy))
        {
            if (go.name != name && ShownText(go) != name) continue;
            var b = go.GetComponents<Button>().FirstOrDefault();
            if (b != null && b.enabled) { b.onClick.Invoke(); return; }
            var t = go.GetComponents<Toggle>().FirstOrDefault();
            if (t != null && t.enabled) { t.isOn = !t.isOn; return; }
        }
        throw new Exception("no active button or toggle " + name);
    }

    public static void Call(string spec)
    {
        var parts = spec.Split(' ', 2);
        int dot = parts[0].LastIndexOf('.');
        var t = Type.GetType(parts[0].Substring(0, dot) + ", Game") ?? throw new Exception("no class " + parts[0].Substring(0, dot));
        var target = UnityEngine.Object.FindObjectsOfType(t).OfType<Behaviour>().FirstOrDefault(b => b.isActiveAndEnabled)
            ?? throw new Exception("no active " + t.Name);
        var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(x => x.Name == parts[0].Substring(dot + 1) && x.GetParameters().Length <= (parts.Length > 1 ? 1 : 0) + x.GetParameters().Count(p => p.IsOptional));
        var ps = m.GetParameters().Select((p, i) => i == 0 && parts.Length > 1
            ? (p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, parts[1]) : Convert.ChangeType(parts[1], p.ParameterType))
            : p.DefaultValue).ToArray();
        m.Invoke(target, ps);
    }

    public static string Screen_()
    {
        var w = new StringWriter();
        foreach (var go in Engine.AllObjects().Where(g => g.activeInHierarchy))
        {
            string kind = go.GetComponents<Button>().Length > 0 ? "button" : go.GetComponents<Toggle>().Length > 0 ? "toggle" : null;
            string text = string.Join(" | ", go.GetComponents<TMPro.TMP_Text>().Select(x => x.text).Concat(go.GetComponents<Text>().Select(x => x.text)).Where(s => !string.IsNullOrEmpty(s)));
            if (kind != null || text.Length > 0) w.WriteLine($"{kind ?? "text"} {go.name}{(text.Length > 0 ? ": " + text : "")}");
        }
        return w.ToString();
    }
}

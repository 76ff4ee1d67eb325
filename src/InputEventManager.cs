/*
 * Turns configured hotkey presses into callbacks and keeps on-screen hotkey hints current, through
 * one lazily created object that persists across scenes. Each frame Update checks every key in the
 * hotkey settings and runs the actions bound to it. Hint texts are registered per hotkey and all
 * rewritten whenever any hotkey changes. A static running flag, cleared on disable, destroy and
 * quit, makes the bind, remove and refresh methods return early, so they create no new object
 * during teardown.
 */
using System;
using System.Collections.Generic;


using UnityEngine;
using UnityEngine.UI;

public class InputEventManager : MonoBehaviour
{
    private static InputEventManager instance;

    /// <summary>
    /// Creates the object on first use, keeps it across scene loads and runs Init; returns null
    /// once the running flag is cleared.
    /// </summary>
    private static InputEventManager self
    {
        get
        {
            if (!game_running) return null;
            if (instance == null)
            {
                var go = new GameObject("InputEventManager");
                instance = go.AddComponent<InputEventManager>();
                DontDestroyOnLoad(go);
                instance.Init();
            }

            return instance;
        }
    }

    public Dictionary<SaveData_Key.HotKeys, Action> dic_click = new Dictionary<SaveData_Key.HotKeys, Action>();
    public Dictionary<SaveData_Key.HotKeys, List<IHotKeyText>> dic_text = new Dictionary<SaveData_Key.HotKeys, List<IHotKeyText>>();

    public void Init()
    {
        // Every hotkey starts with a null entry, so += and -= in the bind methods and the lookup
        // in Update never hit a missing key.
        foreach(SaveData_Key.HotKeys key in Enum.GetValues(typeof(SaveData_Key.HotKeys)))
        {
            dic_click.Add(key, null);
        }
        SingletonCMN<GlobalEvent>.self.EVENT_HOTKEY_SET += OnHotKeyChange;
    }

    public void TouchSelf()
    {
    }

    /// <summary>
    /// Calling it only forces the lazy instance to be created.
    /// </summary>
    public static void Touch()
    {
        self.TouchSelf();
    }

    public static void BindClickEvent(SaveData_Key.HotKeys key, Action callback)
    {
        if (!game_running) return;
        if (key == SaveData_Key.HotKeys.NONE) return;
        self.dic_click[key] += callback;
    }

    /// <summary>
    /// only for gameplay relative hotkeys :D
    /// </summary>
    public static void RemoveClickEvent(SaveData_Key.HotKeys key, Action callback)
    {
        if (!game_running) return;
        if (key == SaveData_Key.HotKeys.NONE) return;
        self.dic_click[key] -= callback;
    }

    /// <param name="key">one key only!</param>
    public static void BindTextHint(IHotKeyText hotkey_text, SaveData_Key.HotKeys key)
    {
        if (!game_running) return;
        if (key == SaveData_Key.HotKeys.NONE) return;
        // A list is created on first use. The hint gets the current key text at once, and binding
        // the same hint twice puts it in the list twice.
        if (!self.dic_text.ContainsKey(key)) self.dic_text.Add(key, new List<IHotKeyText>());
        self.dic_text[key].Add(hotkey_text);
        hotkey_text.SetHotkeyText(SaveData_Key.GetKeyText(key));
    }
    public static void UnBindTextHint(IHotKeyText hotkey_text)
    {
        if (!game_running) return;
        // Removes the hint from every hotkey's list, one occurrence per list.
        foreach (var lists in self.dic_text.Values)
        {
            lists.Remove(hotkey_text);
        }
    }
    public static void RefreashAllText()
    {
        if (!game_running) return;
        foreach (KeyValuePair<SaveData_Key.HotKeys, List<IHotKeyText>> kvp in self.dic_text)
        {
            string str = SaveData_Key.GetKeyText(kvp.Key);
            foreach (var txt in self.dic_text[kvp.Key])
            {
                txt.SetHotkeyText(str);
            }
        }
    }

    /// <summary>
    /// Any hotkey change rewrites all hints, not only those for the changed key.
    /// </summary>
    public void OnHotKeyChange(SaveData_Key.HotKeys key, KeyCode keycode)
    {
        RefreashAllText();
    }

    private void Update()
    {
        foreach (var kvp in SingletonCMN<GlobalObject>.self.settings.hotkey_setting.keys)
        {
            // The null-conditional call skips hotkeys with no actions; removing the last bound
            // action makes the entry null again.
            if (Input.GetKeyDown(kvp.Value))
            {
                dic_click[kvp.Key]?.Invoke();
            }
        }
    }

    static bool game_running = true;

    private void OnEnable()
    {
        game_running = true;
    }
    private void OnDisable()
    {
        game_running = false;
    }
    private void OnDestroy()
    {
        game_running = false;
        SingletonCMN<GlobalEvent>.self.EVENT_HOTKEY_SET -= OnHotKeyChange;
    }
    private void OnApplicationQuit()
    {
        game_running = false;
        SingletonCMN<GlobalEvent>.self.EVENT_HOTKEY_SET -= OnHotKeyChange;
    }
}

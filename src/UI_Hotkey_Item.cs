/*
 * One row of the hotkey settings. While its input field has focus, the first key pressed becomes
 * the new binding for its HotKeys entry. The text is then refreshed and the owner's callback runs.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using static SaveData_Key;

public class UI_Hotkey_Item : MonoBehaviour
{
    public TextMeshProUGUI txt_label;
    public TMP_InputField input;

    public HotKeys hotkey;

    List<KeyCode> keys = new List<KeyCode>();

    /// <summary>
    /// Caches every KeyCode value once in Awake so GetDownKey can poll them each frame.
    /// </summary>
    void InitKeys()
    {
        keys.Clear();
        foreach (KeyCode kcode in Enum.GetValues(typeof(KeyCode)))
        {
            keys.Add(kcode);
        }
    }

    void Awake()
    {
        InitKeys();
    }

    Action callback;
    public void SetData(HotKeys hotkey, Action cb)
    {
        input.onFocusSelectAll = true;
        this.hotkey = hotkey;
        input.text = SaveData_Key.GetKeyText(hotkey);
        txt_label.text = GlobalLocalization.self.GetLocalizedString("HOTKEY", hotkey.ToString());
        callback = cb;
    }

    public void Update()
    {
        if (input.isFocused)
        {
            var result = GetDownKey();
            if (result == default(KeyCode))
            {
                return;
            }
            input.DeactivateInputField(true);
            // Pressing the key that is already bound just restores the text and skips SetKey and
            // the callback.
            if (result == GlobalObject.self.settings.hotkey_setting.keys[hotkey])
            {
                input.text = SaveData_Key.GetKeyText(hotkey);
                return;
            }
            GlobalObject.self.settings.hotkey_setting.SetKey(hotkey, result);
            input.text = SaveData_Key.GetKeyText(hotkey);
            callback?.Invoke();
        }
    }

    public KeyCode GetDownKey()
    {
        foreach (var item in keys)
        {
            if (Input.GetKeyDown(item))
            {
                return item;
            }
        }

        // KeyCode's default value serves as the no-key result, which Update treats as nothing
        // pressed.
        return default(KeyCode);
    }
}

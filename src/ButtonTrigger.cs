/*
 * Lets a hotkey press a UI Button: while enabled, it registers OnKeyClick for its key, which
 * invokes the button's onClick just as a click would. The hint label is shown and bound to the
 * key's text only on the Steam channel, and is hidden otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonTrigger : MonoBehaviour, IHotKeyText
{
    [HideInInspector]
    public Button btn;

    public TextMeshProUGUI txt_hint;

    public SaveData_Key.HotKeys key;

    void Awake()
    {
        btn = GetComponent<Button>();
        if (txt_hint != null)
        {
            if (SingletonCMN<GlobalObject>.self.target_channel == TARGET_CHANNEL.Steam)
            {
                txt_hint.gameObject.SetActive(true);
                InputEventManager.BindTextHint(this, key);
                return;
            }

            txt_hint.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        InputEventManager.UnBindTextHint(this);
    }

    /// <summary>
    /// Binding follows enable state, so a disabled button ignores its hotkey.
    /// </summary>
    void OnEnable()
    {
        InputEventManager.BindClickEvent(key, OnKeyClick);
    }

    void OnDisable()
    {
        InputEventManager.RemoveClickEvent(key, OnKeyClick);
    }

    public void OnKeyClick()
    {
        btn.onClick.Invoke();
    }

    public void SetHotkeyText(string text)
    {
        txt_hint.text = text;
    }
}

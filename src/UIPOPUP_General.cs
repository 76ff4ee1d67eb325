/*
 * Popup window with an optional header, a normal or large content text, and up to two buttons.
 * Show resets the view and hides every button, so SetButton1 and SetButton2 must be called after
 * Show to display buttons. Hide runs the shared callback after the base hide, while each button
 * runs its own callback and deactivates the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIPOPUP_General : UI_WINDOW
{
    public GameObject header;
    public TextMeshProUGUI text_header;

    public TextMeshProUGUI text_content;
    public TextMeshProUGUI text_content_big;

    public GameObject btns;
    public GameObject btn1;
    public GameObject btn2;

    public TextMeshProUGUI txt_btn1;
    public TextMeshProUGUI txt_btn2;

    public System.Action callback;

    #region show functions
    /// <summary>
    /// Shows content without a header and plays the panel-open sound; big chooses which text object
    /// is visible.
    /// </summary>
    public void Show(string content, bool big = false)
    {
        base.Show(true);
        SFX.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        header.gameObject.SetActive(false);
        if (big)
        {
            text_content_big.text = content;
            text_content_big.gameObject.SetActive(true);
            text_content.gameObject.SetActive(false);
        }
        else
        {
            text_content.text = content;
            text_content.gameObject.SetActive(true);
            text_content_big.gameObject.SetActive(false);
        }
        btns.gameObject.SetActive(false);
        btn1.gameObject.SetActive(false);
        btn2.gameObject.SetActive(false);
    }
    /// <summary>
    /// Same as the other overload but with a visible header, and it plays no open sound.
    /// </summary>
    public void Show(string txt_header,string content, bool big = false)
    {
        base.Show(true);
        header.SetActive(true);
        text_header.text = txt_header;
        if (big)
        {
            text_content_big.text = content;
            text_content_big.gameObject.SetActive(true);
            text_content.gameObject.SetActive(false);
        }
        else
        {
            text_content.text = content;
            text_content.gameObject.SetActive(true);
            text_content_big.gameObject.SetActive(false);
        }
        btns.gameObject.SetActive(false);
        btn1.gameObject.SetActive(false);
        btn2.gameObject.SetActive(false);
    }
    public override void Hide(bool sfx = true)
    {
        base.Hide(sfx);
        // Runs after the base hide; callback stays set across later shows until replaced.
        callback?.Invoke();
    }
    #endregion

    #region Buttons
    /// <summary>
    /// Show does not clear these, so a callback from an earlier SetButton call stays in place until
    /// replaced.
    /// </summary>
    System.Action callback_1;
    System.Action callback_2;
    public void SetButton1(string btn_txt, System.Action cb)
    {
        btns.gameObject.SetActive(true);
        btn1.gameObject.SetActive(true);
        txt_btn1.text = btn_txt;
        callback_1 = cb;
    }
    public void SetButton2(string btn_txt, System.Action cb)
    {
        btns.gameObject.SetActive(true);
        btn2.gameObject.SetActive(true);
        txt_btn2.text = btn_txt;
        callback_2 = cb;
    }

    /// <summary>
    /// Deactivates the object directly rather than calling Hide.
    /// </summary>
    public void OnClk_Btn1()
    {
        SFX.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI);
        callback_1?.Invoke();
        gameObject.SetActive(false);
    }
    public void OnClk_Btn2()
    {
        SFX.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI);
        callback_2?.Invoke();
        gameObject.SetActive(false);
    }
    #endregion

}

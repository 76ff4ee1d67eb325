/*
 * Text-entry popup. Show fills the field and stores a callback, and the confirm button hides the
 * window and then invokes the callback with the current text.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_MapEd_POP_Input : UI_WINDOW
{
    public TMP_InputField input;
    public Button btn_comfirm;
    public Action<string> callback;

    private void Awake()
    {
        btn_comfirm.onClick.AddListener(OnBtn_Comfirm);
    }

    void OnDestroy()
    {
        btn_comfirm.onClick.RemoveListener(OnBtn_Comfirm);
    }

    public void Show(string txt, Action<string> cb)
    {
        base.Show(true);
        input.text = txt;
        callback = cb;
    }

    public void OnBtn_Comfirm()
    {
        base.Hide(true);
        callback?.Invoke(input.text);
    }
}

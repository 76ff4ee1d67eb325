/*
 * Popup that lists a dictionary's keys in a dropdown. On confirm it hides itself and passes the
 * selected key's int value to the callback given to Show.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using TMPro;
using UnityEngine.UI;

public class UI_MapEd_POP_DropDown : UI_WINDOW
{
    [Header("DropDown")]
    public TMP_Dropdown dropDown;
    public Button btn_confirm;
    System.Action<int> callback;
    Dictionary<string, int> dic_option;

    void Awake()
    {
        btn_confirm.onClick.AddListener(OnBtn_Confirm);
    }

    void OnDestroy()
    {
        btn_confirm.onClick.RemoveListener(OnBtn_Confirm);
    }

    public void Show(Dictionary<string, int> pairs, System.Action<int> cb)
    {
        base.Show(true);
        dropDown.ClearOptions();
        // Option order follows the dictionary's key enumeration, and on confirm each option's text
        // is used to look its value back up.
        dropDown.AddOptions(pairs.Keys.ToList());
        this.dic_option = pairs;
        this.callback = cb;
    }

    public void OnBtn_Confirm()
    {
        //隐藏
        base.Hide(true);
        //获取当前选中的选项，执行回调
        callback?.Invoke(dic_option[dropDown.options[dropDown.value].text]);
    }
}

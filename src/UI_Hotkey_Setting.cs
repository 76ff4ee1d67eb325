/*
 * Settings tab that lists one editable row for each hotkey enum value above zero. The list is
 * rebuilt whenever the page is enabled and whenever a row calls back the Refresh it was given.
 * Reset restores the default bindings, saves the settings, broadcasts every key's new binding, and
 * then rebuilds the list.
 */
using UnityEngine;
using TMPro;

public class UI_Hotkey_Setting : UI_TabPage
{
    public GameObject   tp;
    public Transform    con_keys;

    public override void OnEnable()
    {
        base.OnEnable();

        Refresh();
    }

    public void Refresh()
    {
        UI_Tool_Libiary.HideChildren(con_keys);

        var keys = System.Enum.GetValues(typeof(SaveData_Key.HotKeys));
        int indx = 0;
        for ( int i = 0; i < keys.Length; i++ )
        {
            var key = ((SaveData_Key.HotKeys) keys.GetValue(i));
            // Values at or below zero get no row. indx counts only the rows shown, so the rows
            // fill consecutive slots without gaps.
            if( (int)key > 0 )
            {
                UI_Tool_Libiary.ReplaceOrAddItemToList<UI_Hotkey_Item>( con_keys, tp, indx ).SetData( key, Refresh );
                indx++;
            }
        }
    }

    public void OnBtn_Reset()
    {
        SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_reset_hotkey"), false);
        SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_confirm_reset"), () =>
        {
            // Defaults are restored and saved before the events go out, so listeners see the
            // stored bindings.
            SingletonCMN<GlobalObject>.self.settings.hotkey_setting.Init();
            SingletonCMN<GlobalObject>.self.Save_Setting();

            // The broadcast covers every enum value, including those that get no row.
            foreach( var key in System.Enum.GetValues( typeof(SaveData_Key.HotKeys)))
            {
                SingletonCMN<GlobalEvent>.self.EVENT_HOTKEY_SET( (SaveData_Key.HotKeys)key, SingletonCMN<GlobalObject>.self.settings.hotkey_setting.keys[(SaveData_Key.HotKeys)key] );
            }

            Refresh();
        });
    }
}

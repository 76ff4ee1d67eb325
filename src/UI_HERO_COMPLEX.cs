/*
 * Hero selection panel. Init builds one big button per non-hidden hero, and Show resets the
 * selection and can preselect a hero. Choosing an unlocked hero shows its info, records it on
 * MAINMENU's p_new_cp, and switches the bottom buttons between confirm and purchase. Locked heroes
 * open a per-hero locked popup that leads to purchase. After a successful purchase, Show runs
 * again so the buttons reflect the unlock.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_HERO_COMPLEX : MonoBehaviour
{
    public Transform con_co_btn;
    List<UI_Hero_Btn_BIG> btn_list = new List<UI_Hero_Btn_BIG>();
    public UI_POP_HERO hero_info;

    public GameObject hint_select_hero;

    public GameObject btn_confirm_wide;
    public GameObject btn_confirm_tall;
    public GameObject btn_purchase_wide;
    public GameObject btn_purchase_tall;

    private bool inited = false;

    public System.Action<SD_Hero> EventConfirm;

    /// <summary>
    /// Runs only once, because later calls return on inited. Buttons are kept in btn_list in
    /// dictionary order.
    /// </summary>
    public void Init()
    {
        if (inited)
            return;
        inited = true;
        // Called before the hero dictionary is enumerated below.
        SingletonCMN<GlobalSD>.self.Touch();
        int i = 0;
        UI_Tool_Libiary.HideChildren(con_co_btn);
        GameObject bres = Resources.Load<GameObject>("hero_btn_big");
        foreach (var item in SDBase<SD_Hero>.dic.Values)
        {
            if (item.hide)
                continue;

            // i counts only shown heroes, so hidden entries leave no gap in the children of
            // con_co_btn.
            UI_Hero_Btn_BIG big_btn = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_Hero_Btn_BIG>(con_co_btn, bres, i);
            big_btn.gameObject.SetActive(true);

            big_btn.SetData(item);
            big_btn.cb_click = OnHeroBtn_Click;
            btn_list.Add(big_btn);
            i++;
        }
    }
    bool select_mode = true;
    UI_Hero_Btn_BIG selected_btn;

    public void Show(bool _select_mode = true, SD_Hero hero = null)
    {
        Init();
        // Clearing first leaves no button highlighted when no match for hero is found below.
        SetSelect(null);
        hero_info.Hide();
        select_mode = _select_mode;
        foreach (var item in btn_list)
        {
            // Re-applies each button's own hero data so it picks up state such as a fresh unlock.
            item.SetData(item.sdf);
            if (hero == item.sdf)
            {
                SetSelect(item);
            }
        }
    }

    /// <summary>
    /// Passing null clears the selection and hides the info panel. Otherwise the new button is
    /// highlighted, its hero goes to hero_info and to p_new_cp.fraction_selected, and the confirm
    /// or purchase pair is chosen.
    /// </summary>
    public void SetSelect(UI_Hero_Btn_BIG btn)
    {
        if (selected_btn != null)
        {
            selected_btn.SetSelected(false);
        }
        selected_btn = btn;
        // Unity's bool conversion also treats a destroyed button as no selection.
        if (selected_btn)
        {
            selected_btn.SetSelected(true);
            hero_info.Show(selected_btn.sdf);
            MAINMENU.self.p_new_cp.fraction_selected = selected_btn.sdf;
            if (SingletonCMN<GlobalObject>.self.AcquireData_Hero(selected_btn.sdf.name).unlocked)
            {
                // An unlocked hero gets confirm only in select mode, so with select_mode false
                // even unlocked heroes show the purchase buttons.
                SetBtn(select_mode);
            }
            else
            {
                SetBtn(false);
            }
        }
        else
        {
            hero_info.Hide();
        }
        if (selected_btn == null)
        {
            hint_select_hero.gameObject.SetActive(true);
        }
        else
        {
            hint_select_hero.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The wide and tall variants switch together, and the confirm pair and the purchase pair are
    /// never shown at the same time.
    /// </summary>
    public void SetBtn(bool can_select = true)
    {
        btn_confirm_wide.SetActive(can_select);
        btn_confirm_tall.SetActive(can_select);
        btn_purchase_wide.SetActive(!can_select);
        btn_purchase_tall.SetActive(!can_select);
    }

    /// <summary>
    /// Assumes a hero is selected; selected_btn is read without a null check.
    /// </summary>
    public void OnBtn_Confirm()
    {
        EventConfirm?.Invoke(selected_btn.sdf);
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI);
    }

    public void OnBtn_Purchase()
    {
        // The hero is captured before the async purchase, so the callback reselects this hero even
        // if the selection has changed meanwhile.
        SD_Hero sdf = selected_btn.sdf;

        SingletonCMN<UI_Manager>.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.HERO_SEL, (result, time) =>
        {
            if (result)
            {
                Show(select_mode, sdf);
            }
        });
    }

    public void OnHeroBtn_Click(UI_Hero_Btn_BIG btn)
    {
        SD_Hero sdf = btn.sdf;

        // Locked heroes are never selected here; the popup is looked up by the hero's name, and
        // its callback opens the purchase window.
        if (!SingletonCMN<GlobalObject>.self.AcquireData_Hero(sdf.name).unlocked)
        {
            UI_POP_HERO_LOCKED locked = SingletonCMN<UI_Manager>.self.GetWindow<UI_POP_HERO_LOCKED>("POP_HERO_LOCKED_" + sdf.name);
            locked.Show(() =>
            {
                SingletonCMN<UI_Manager>.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.HERO_SEL, (result, time) =>
                {
                    if (result)
                    {
                        Show(select_mode, sdf);
                    }
                });
            });
            return;
        }
        SetSelect(btn);
    }
}

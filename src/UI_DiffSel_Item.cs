/*
 * One difficulty card in the difficulty popup. SetAsDiff fills the title and description from
 * localized keys built from the difficulty index, then picks the card and icon sprites. SetLocked
 * greys the card and swaps in an unlock hint. OnClk reports the card's index to parent_panel
 * unless the card is locked.
 */
using System;
using TMPro;
using UnityEngine;

public class UI_DiffSel_Item : MonoBehaviour
{
    public UI_POP_DIFF_SEL      parent_panel;
    public MulSp                msp_card;
    public MulSp                msp_icon;
    public MulColor             mc_card;
    public TextMeshProUGUI      txt_title;
    public TextMeshProUGUI      txt_content;
    public TextMeshProUGUI      txt_bottom;
    public int                  diff_ind;
    public bool                 locked;

    public void SetAsDiff(int diff_f0, bool selected)
    {
        this.diff_ind = diff_f0;
        this.txt_title.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "diff_" + diff_f0);
        var cn_dis = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("CMN", "diff_" + diff_f0 + "_des");
        // Localized descriptions mark line breaks with {n}.
        cn_dis = cn_dis.Replace("{n}", Environment.NewLine);
        this.txt_content.text = cn_dis;
        this.msp_card.setSprite(diff_f0+1, true);
        if (!selected)
        {
            this.msp_card.setSprite(0, true);
        }
        // The card uses sprite diff+1 when selected and 0 otherwise, and the icon uses diff when
        // selected and diff+3 otherwise; for example, difficulty 1 unselected gives card 0 and
        // icon 4.
        this.msp_icon.setSprite(diff_f0 + (selected?0:3), true);
        // A card that is already locked stays locked, and the lock overwrites the icon and
        // description set above.
        if (this.locked)
        {
            this.SetLocked(true);
        }
    }

    internal void SetLocked(bool v)
    {
        this.locked = v;
        mc_card.setColor(v ? 1 : 0);
        // Passing false only clears the flag and the color, so the lock icon and hint text stay
        // until SetAsDiff runs again.
        if (this.locked)
        {
            this.msp_icon.setSprite(6, true);
            this.txt_content.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_diff_unlock");
        }
    }

    public void OnClk()
    {
        if (this.locked)
        {
            return;
        }
        parent_panel.SetSelection(diff_ind);
    }
}

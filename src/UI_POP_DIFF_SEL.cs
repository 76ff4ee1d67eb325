/*
 * Difficulty picker with three items. The caller sets the locks and the highlighted choice, and
 * closing hands the current selection to OnConfirm.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_POP_DIFF_SEL : UI_WINDOW
{
	public List<UI_DiffSel_Item> items;
    public System.Action<int> OnConfirm;

    public int cur_selection = -1;

    public override void Show(bool sfx = true)
    {
        base.Show(sfx);

        items[0].SetAsDiff(0, false);
        items[1].SetAsDiff(1, false);
        items[2].SetAsDiff(2, false);
    }

    public void UpdateLockState(string chapter_name)
    {
        // Difficulties up to one level above the best completed one are unlocked, so a best of 0
        // unlocks 0 and 1 and locks 2.
        int max_unlock_diff = GlobalObject.self.AcquireData_CHAPTER(chapter_name).max_diff_completed + 1;

        for (int ind = 0; ind < 3; ++ind)
        {
            if (ind <= max_unlock_diff)
                items[ind].SetLocked(false);
            else
                items[ind].SetLocked(true);
        }
    }

    public void SetSelection(int diff_0)
    {
        items[0].SetAsDiff(0, false);
        items[1].SetAsDiff(1, false);
        items[2].SetAsDiff(2, false);

        items[diff_0].SetAsDiff(diff_0, true);
        cur_selection = diff_0;
    }

    public void OnClick_Close()
    {
        // Reports -1 if SetSelection was never called. Show clears the highlights but does not
        // reset cur_selection.
        OnConfirm?.Invoke(cur_selection);
        Hide(true);
    }
}

/*
 * Chapter-selection window. Show rebuilds one UI_MAIN_CHAPTER_OPTION per chapter from
 * SD_Chapter.GetChapters and rewires each difficulty button to set cur_sel_diff and highlight
 * itself. It then selects the given chapter, or the first one. OnChapterSel hides the difficulty
 * choice for TUT; for other chapters it preselects the difficulty after the highest completed one
 * and locks those above it. Confirm passes the chapter and difficulty to cb_chapter_sel; the
 * detail popup can also change the difficulty.
 */
using System;
using System.Collections.Generic;
using ChillyRoom.Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UI_MAIN_ChapterSelect : UI_WINDOW
{
    [Header("章节")]
    public Transform        con_chapter;
    public GameObject       prefab_chapter;
    public Button           btn_monster;
    public Button           btn_confirm;
    public Image            img_planet;

    [Header("diff")]
    public GameObject       part_diff_sel;

    /// <summary>
    /// btns_diff, img_diff_lock, txt_diff_lock and mc_diff_lock are indexed in parallel, so each
    /// needs at least as many entries as btns_diff.
    /// </summary>
    public List<Button>     btns_diff;
    public List<Image>      img_diff_lock;
    public List<TMPro.TextMeshProUGUI> txt_diff_lock;
    public List<MulColor>  mc_diff_lock;

    public Action<SD_Chapter, int> cb_chapter_sel;
    public SD_Chapter       selected_chapter;
    private int             cur_sel_diff;

    private void Awake()
    {
        btn_monster.onClick.AddListener(this.OnBtn_Monster);
        btn_confirm.onClick.AddListener(this.OnBtn_Confirm);
    }

    /// <summary>
    /// Maps each chapter to its row; it is refilled on every Show and used by OnChapterSel to
    /// highlight the choice.
    /// </summary>
    private Dictionary<SD_Chapter, UI_MAIN_CHAPTER_OPTION> dic_options = new Dictionary<SD_Chapter, UI_MAIN_CHAPTER_OPTION>();

    public void Show(SD_Chapter cp)
    {
        base.Show(true);
        var chapters    = SD_Chapter.GetChapters();
        
        // Cleared first because Dictionary.Add throws on a key already present, and every Show
        // re-adds all chapters.
        dic_options.Clear();
        UI_Tool_Libiary.HideChildren(this.con_chapter);
        for (int i = 0; i < chapters.Count; i++)
        {
            UI_MAIN_CHAPTER_OPTION option = UI_Tool_Libiary.ReplaceOrAddItemToList<UI_MAIN_CHAPTER_OPTION>(con_chapter, prefab_chapter, i);
            option.SetChapter(chapters[i]);
            option.parent_chapter_sel = this;
            option.RenderSelect(false);
            dic_options.Add(chapters[i], option);
        }

        for (var diff_ind = 0; diff_ind < btns_diff.Count; diff_ind++)
        {
            // Copied so each lambda captures its own index; the shared loop variable would equal
            // btns_diff.Count by the time any click runs.
            var diff_ind_ = diff_ind;
            // Removing old listeners keeps repeated Show calls from stacking handlers.
            btns_diff[diff_ind].onClick.RemoveAllListeners();
            btns_diff[diff_ind].onClick.AddListener(() =>
            {
                cur_sel_diff = diff_ind_;
                btns_diff[diff_ind_].GetComponent<MulSp>()?.setSprite(1);
                mc_diff_lock[diff_ind_].setColor(1);
                for (int k = 0; k < btns_diff.Count; k++)
                {
                    if (k != diff_ind_)
                    {
                        btns_diff[k].GetComponent<MulSp>()?.setSprite(0);
                        mc_diff_lock[k].setColor(0);
                    }
                }
            });
        }

        // Reset so OnChapterSel treats the chapter as new and reruns the difficulty preselection
        // and locking.
        this.selected_chapter = null;

        if (cp != null)
        {
            this.OnChapterSel(cp);
        }
        else
        {
            this.OnChapterSel(chapters[0]);
        }
    }

    public override void Hide(bool sfx = true)
    {
        // Always hides without the sound, whatever sfx is passed.
        base.Hide(false);
    }

    public void OnBtn_Monster()
    {
    }

    public void OnBtn_Confirm()
    {
        this.cb_chapter_sel?.Invoke(this.selected_chapter, this.cur_sel_diff);
    }

    public void OnChapterSel(SD_Chapter chapter)
    {
        // The tutorial forces difficulty 0 and hides the picker, leaving the button lock states
        // untouched.
        if (chapter.name == "TUT")
        {
            this.cur_sel_diff = 0;
            this.part_diff_sel.SetActive(false);
        }
        else
        {
            part_diff_sel.SetActive(true);
            // Runs only on a chapter change, so reselecting the same chapter keeps the player's
            // chosen difficulty.
            if (this.selected_chapter != chapter)
            {
                var max_diff = SingletonCMN<GlobalObject>.self.AcquireData_CHAPTER(chapter.name).max_diff_completed;
                
                // Example: max_diff_completed 0 selects index 1, leaving buttons 0 and 1 enabled
                // and locking the rest; with three buttons and max 2, index 3 is out of range, so
                // the last button is chosen and all stay enabled.
                int select_diff_ind = max_diff + 1;
                if (select_diff_ind < btns_diff.Count)
                {
                    // Invoking onClick runs the listener added in Show, which must be wired before
                    // this point.
                    btns_diff[select_diff_ind].onClick.Invoke();
                }
                else
                {
                    btns_diff[btns_diff.Count-1].onClick.Invoke();
                }

                for (var i = 0; i < btns_diff.Count; i++)
                {
                    if (i > select_diff_ind)
                    {
                        btns_diff[i].interactable = false;
                        img_diff_lock[i].gameObject.SetActive(true);
                        txt_diff_lock[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        btns_diff[i].interactable = true;
                        img_diff_lock[i].gameObject.SetActive(false);
                        txt_diff_lock[i].gameObject.SetActive(true);
                    }
                }
            }
        }
        this.selected_chapter = chapter;

        // A stage missing from the table hides the planet image; a found stage with a null image
        // leaves the active state as it was.
        if (SDBase<SD_Stage>.dic.ContainsKey(chapter.stage))
        {
            this.img_planet.sprite = SDBase<SD_Stage>.dic[chapter.stage].GetImage();
            if (img_planet.sprite != null)
            {
                this.img_planet.gameObject.SetActive(true);
            }
        }
        else
        {
            this.img_planet.gameObject.SetActive(false);
        }

        foreach (var option in dic_options)
        {
            if (option.Key == this.selected_chapter)
            {
                option.Value.RenderSelect(true);
                // Gives the chosen row a short pop, up to 1.05 in 0.05s and back to 1 over 0.1s
                // after a 0.05s delay; other rows snap to 1 with zero duration.
                option.Value.transform.DOScale(1.05f, 0.05f);
                option.Value.transform.DOScale(1f, 0.1f).SetDelay(0.05f);
            }
            else
            {
                option.Value.RenderSelect(false);
                option.Value.transform.DOScale(1, 0);
            }
        }
    }

    public void OnClk_DiffDes()
    {
        // Opens the popup preset to the current difficulty and the selected chapter's locks, which
        // requires selected_chapter to be set by Show first.
        var com = SingletonCMN<UI_Manager>.self.OpenWindow<UI_POP_DIFF_SEL>("POP_DIFF_SEL");
        com.SetSelection(this.cur_sel_diff);
        com.UpdateLockState(selected_chapter.name);
        // Repeats the same highlighting the difficulty buttons' listeners apply.
        com.OnConfirm = (diff) =>
        {
            cur_sel_diff = diff;
            btns_diff[cur_sel_diff].GetComponent<MulSp>()?.setSprite(1);
            mc_diff_lock[cur_sel_diff].setColor(1);
            
            for (int k = 0; k < btns_diff.Count; k++)
            {
                if (k != cur_sel_diff)
                {
                    btns_diff[k].GetComponent<MulSp>()?.setSprite(0);
                    mc_diff_lock[k].setColor(0);
                }
            }
        };
    }


}

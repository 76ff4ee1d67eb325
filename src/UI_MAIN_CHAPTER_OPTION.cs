/*
 * One row in the chapter list. SetChapter fills the texts and background from an SD_Chapter, shows
 * the locker and mask when the chapter's saved data is not unlocked, and writes a completion line
 * from ConstData progress. The button click wired in Awake rechecks the lock, then for chapters
 * with index above 1 requires a purchased game and offers a purchase popup. Otherwise it plays a
 * click and hands the chapter to parent_chapter_sel, which the owning list must assign.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_MAIN_CHAPTER_OPTION : MonoBehaviour
{
    [Header("章节")]
    public Image            content;
    public Image            mask;
    public UI_Locker        locker;
    public TextMeshProUGUI  txt_chapter;
    public TextMeshProUGUI  txt_des1;
    public TextMeshProUGUI  txt_des2;
    public TextMeshProUGUI  txt_complete;
    public Button           btn_select;
    public MulSp            msp_bg;

    /// <summary>
    /// Set by SetChapter and read by the click handler, so SetChapter must run before the button is
    /// used.
    /// </summary>
    public SD_Chapter       sd_chapter;

    [HideInInspector]
    public UI_MAIN_ChapterSelect parent_chapter_sel;

    private void Awake()
    {
        btn_select.onClick.AddListener(this.OnBtn_Chapter);
    }

    public void SetChapter(SD_Chapter chapter)
    {
        txt_chapter.text    = chapter.dis_name;
        txt_des1.text       = chapter.des1;
        txt_des2.text       = chapter.des2;
        this.sd_chapter     = chapter;
        content.sprite      = chapter.GetChapterBG();

        // The lock state is read fresh from saved chapter data, so calling SetChapter again
        // refreshes it.
        if (SingletonCMN<GlobalObject>.self.AcquireData_CHAPTER(this.sd_chapter.name).unlocked)
        {
            locker.UnLock();
            mask.gameObject.SetActive(false);
        }
        else
        {
            locker.Lock();
            mask.gameObject.SetActive(true);
        }

        var progress = ConstData.GetChapterProgress(chapter.name);
        // Progress -1 and 0 read as unfinished. Values 1 to 3 add the difficulty string for
        // progress-1, so 2 shows GetDiffString(1). A value of 4 shows "finished" with no suffix,
        // and any other value leaves the previous text in place.
        switch (progress)
        {
            case -1:
            case 0:
                this.txt_complete.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_chapter_unfinish");
                break;
            case 1:
                this.txt_complete.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_chapter_finish") + ": " + ConstData.GetDiffString(0);
                break;
            case 2:
                this.txt_complete.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_chapter_finish") + ": " + ConstData.GetDiffString(1);
                break;
            case 3:
                this.txt_complete.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_chapter_finish") + ": " + ConstData.GetDiffString(2);
                break;
            case 4:
                this.txt_complete.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "text_chapter_finish");
                break;
        }
    }

    public void RenderSelect(bool is_selected)
    {
        msp_bg.setSprite(is_selected ? 1 : 0, true);
    }

    public void OnBtn_Chapter()
    {
        // Saved data is reread at click time rather than relying on the mask set by SetChapter.
        if (!SingletonCMN<GlobalObject>.self.AcquireData_CHAPTER(this.sd_chapter.name).unlocked)
        {
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_chapter_unlock"), false);
            return;
        }

        // Chapters with index 1 or lower can be played without the purchase.
        if (this.sd_chapter.index > 1 && !SingletonCMN<GlobalObject>.self.main.game_purchased)
        {
            SingletonCMN<UI_Manager>.self.popup_general.Show(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "hint_req_purchase_game"), false);
            SingletonCMN<UI_Manager>.self.popup_general.SetButton1(SingletonCMN<GlobalLocalization>.self.GetLocalizedString("UI", "btn_buy_formal"), () =>
            {
                // On a successful purchase the chapter selection is reopened focused on this
                // chapter; the time argument is ignored.
                SingletonCMN<UI_Manager>.self.pop_buy_formal_edition.Show(TAManager.PURCHASE_SCENE.CHAPTER_SEL, ((result, time) =>
                {
                    if (result)
                    {
                        this.parent_chapter_sel.Show(this.sd_chapter);
                    }
                }));
            });
            return;
        }

        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI);
        this.parent_chapter_sel.OnChapterSel(this.sd_chapter);
    }

    public Sprite GetIconSp(string hero, string chapter)
    {
        // The icon key joins the chapter and progress, so chapter "BARREN" at progress 2 looks up
        // "BARREN_2"; negative progress returns null.
        var lv = ConstData.GetChapterProgress(hero, chapter);
        if (lv >= 0)
        {
            return IconDic.self.Get("ach", chapter+"_"+lv);
        }

        return null;
    }
}

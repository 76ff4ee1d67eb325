/*
 * Hero detail panel built on a tab group. Show sets the portrait and name, plays a short slide and
 * flash on the portrait, and passes the hero to every page implementing IUIHero. While enabled it
 * re-renders on each HERO_SKILL_SELECT event. SetPage toggles pages, and a closed state hides the
 * background and the dark portrait.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_POP_HERO : UI_TabGroup
{
    public GameObject background;
    public Image icon_hero_protrait;
    public Image hero_protrait_dark;
    public UI_Whitable protrait_whitable;
    public TextMeshProUGUI txt_name;

    SD_Hero hero_sd;

    private void OnEnable()
    {
        // Subscribing on enable and unsubscribing on disable keeps the handler attached only while
        // the panel is active.
        SingletonCMN<GlobalEvent>.self.HERO_SKILL_SELECT += OnSel;
    }

    private void OnDisable()
    {
        SingletonCMN<GlobalEvent>.self.HERO_SKILL_SELECT -= OnSel;
    }

    private void OnSel(string arg1, int arg2)
    {
        Show(hero_sd);
    }

    bool pos_inited = false;
    Vector2 pos_1;
    Vector2 pos_2;

    /// <summary>
    /// Runs once to take the portrait's resting position and a start point 30 units to its right.
    /// </summary>
    public void InitPos()
    {
        if (pos_inited)
            return;
        pos_inited = true;
        pos_1 = icon_hero_protrait.rectTransform.anchoredPosition;
        pos_2 = pos_1;
        pos_2.x += 30;
    }

    public void Show(SD_Hero _sd)
    {
        hero_sd = _sd;
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI);
        gameObject.SetActive(true);

        icon_hero_protrait.sprite = hero_sd.GetProtrait();
        icon_hero_protrait.SetNativeSize();

        // Must run before the position is overwritten below, or the offset start would be taken as
        // the resting position.
        InitPos();
        // Killing earlier tweens keeps a quick repeat Show from fighting an unfinished slide.
        icon_hero_protrait.rectTransform.DOKill();
        icon_hero_protrait.rectTransform.anchoredPosition = pos_2;
        icon_hero_protrait.rectTransform.DOAnchorPos(pos_1, 0.3f);
        {
            protrait_whitable.DoWhite();
        }

        txt_name.text = SingletonCMN<GlobalLocalization>.self.GetLocalizedString("HERO_NAME",hero_sd.name);

        foreach (var item in pages)
        {
            if (item is IUIHero)
            {
                (item as IUIHero).SetHero(_sd);
            }
        }
    }

    public void Hide()
    {
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_panel_close, SoundChannel.UI);
        gameObject.SetActive(false);
        // Hiding the panel also hides the shared ObjectProtrait.
        ObjectProtrait.GetSelf().Hide();
    }

    protected override void Awake()
    {
        base.Awake();
        // Starts with every page closed.
        SetPage(-1);
    }
    int last_page = -1;
    public override void SetPage(int ind, bool vfx = false)
    {
        // Selecting the open page again, or any negative index, closes all pages; for example,
        // SetPage(2) while page 2 is open closes it.
        if (ind >= 0 && last_page != ind)
        {
            background.SetActive(true);
            base.SetPage(ind, false);
            last_page = ind;
            hero_protrait_dark.gameObject.SetActive(true);
        }
        else
        {
            background.SetActive(false);
            base.SetPage(-1, true);
            last_page = -1;
            hero_protrait_dark.gameObject.SetActive(false);
        }
    }
}

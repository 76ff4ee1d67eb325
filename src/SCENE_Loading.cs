/*
 * Drives the loading overlay shown when leaving the CPMENU scene for STG. Show resets the panel
 * and animates it in. StartLoading runs two coroutines: one unloads CPMENU, waits until
 * CPMENU.self is gone, then loads STG with activation held back while a randomized fake bar fills;
 * the other swaps the hint text on a timer. Once the load reports 0.9 and the fake timer has run
 * out, the bar is replaced by the continue button, and the scene activates only after that button
 * is clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static ConstData;
using DG.Tweening;

public class SCENE_Loading : MonoBehaviour
{
    /// <summary>
    /// Base target for the fake progress timer; proc_Loading2 adds up to 0.5 more at random.
    /// </summary>
    public const float FAKE_LOAD_TIME = 2f;

    public static SCENE_Loading self;

    public RectTransform box;
    public CanvasGroup box_cg;
    public Button btn_hint,btn_continue;
    public RectTransform part_loading;
    public Image loading_bar;
    public TextMeshProUGUI txt_hint;

    /// <summary>
    /// Built on the first GetRandomHint call and reused for every later hint.
    /// </summary>
    WeightedList<SD_Localization> wl;

    bool do_continue;

    /// <summary>
    /// Seconds until proc_UpdateHint swaps the hint. It starts at zero, so the first frame of the
    /// update loop already replaces the hint chosen in Show.
    /// </summary>
    float hint_timer;

    private void Awake()
    {
        self = this;
        btn_hint.onClick.AddListener(OnClk_Hint);
        btn_continue.onClick.AddListener(OnClk_Continue);
        // Zero-duration tweens apply at once, leaving the box enlarged and invisible until Show
        // animates it in.
        box.DOScale(2f, 0f);
        box_cg.alpha = 0f;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        part_loading.gameObject.SetActive(true);
        btn_continue.gameObject.SetActive(false);
        box.DOScale(2f, 0f);
        box_cg.DOFade(0f, 0f);
        box.DOScale(1f, 0.3f);
        box_cg.DOFade(1f, 0.3f);
        loading_bar.fillAmount = 0f;
        txt_hint.text = GetRandomHint();
    }

    public string GetRandomHint()
    {
        if (wl == null)
        {
            wl = new WeightedList<SD_Localization>();
            // Every hint term gets the same weight of 1, so each is equally likely.
            foreach (var tip in SD_Localization.dic_terms_by_cate["HINT"])
            {
                wl.Add(tip,1f);
            }
        }
        return wl.Get().GetLocalizedString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void StartLoading()
    {
        StartCoroutine(proc_Loading1());
        StartCoroutine(proc_UpdateHint());
    }

    public void OnClk_Hint()
    {
        // Sets the next automatic swap 3 seconds away, shorter than the usual 4, so a hint picked
        // by hand is not replaced at once.
        hint_timer = 3f;

        txt_hint.text = GetRandomHint();

        // Killing the running tweens first lets the new fade start from transparent instead of
        // competing with one still in progress.
        txt_hint.DOKill();
        txt_hint.DOFade(0f, 0f);
        txt_hint.DOFade(1f, 0.5f);
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_panel_open, SoundChannel.UI, true);
    }

    public void OnClk_Continue()
    {
        do_continue = true;
        SingletonCMN<SFX>.self.Play(SFX.lib.ac_menu_click, SoundChannel.UI, true);
    }

    IEnumerator proc_Loading1()
    {
        Debug.Log("StartLoading1");

        SceneManager.UnloadSceneAsync("CPMENU");
        while (CPMENU.self != null)
        {
            yield return null;
        }
        Debug.Log("StartLoading1 done");
        StartCoroutine(proc_Loading2());
    }

    IEnumerator proc_Loading2()
    {
        Debug.Log("StartLoading2");
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("STG", LoadSceneMode.Single);
        asyncLoad.allowSceneActivation = false;

        float timer = 0f;
        float total_random = FAKE_LOAD_TIME + UnityEngine.Random.Range(0f, 0.5f);

        while (timer < total_random)
        {
            // The timer advances at about double speed up to 1.2, crawls at 0.2x until 1.5, then
            // runs at triple speed, each scaled by a random 0.5 to 1.5 per frame, so the bar
            // rushes, stalls, then finishes.
            if (timer < 1.2f)
            {
                timer += Time.deltaTime * 2f * UnityEngine.Random.Range(0.5f,1.5f);
            }
            else if (timer < 1.5f)
            {
                timer += Time.deltaTime * 0.2f * UnityEngine.Random.Range(0.5f, 1.5f);
            }
            else
            {
                timer += Time.deltaTime * 3f * UnityEngine.Random.Range(0.5f, 1.5f);
            }
            // The bar never runs more than 0.1 ahead of real progress. With progress 0.3 and timer
            // 1.2 of 2.2 it shows 0.4 rather than 0.55. Unity holds progress at 0.9 while
            // activation is off, which lets the bar reach 1.
            loading_bar.fillAmount = Mathf.Min(timer / total_random, asyncLoad.progress + 0.1f);
            yield return null;
        }

        while (asyncLoad.progress < 0.9f)
        {
            yield return null;
        }

        btn_continue.gameObject.SetActive(true);
        part_loading.gameObject.SetActive(false);

        while (!do_continue)
        {
            yield return null;
        }
        
        asyncLoad.allowSceneActivation = true;
        Debug.Log("StartLoading2 done");
        // Also ends proc_UpdateHint, whose loop otherwise never exits.
        StopAllCoroutines();
    }

    IEnumerator proc_UpdateHint()
    {
        while (true)
        {
            hint_timer -= Time.deltaTime;
            if(hint_timer < 0f)
            {
                hint_timer += 4f;
                txt_hint.text = GetRandomHint();

                txt_hint.DOKill();
                txt_hint.DOFade(0f, 0f);
                txt_hint.DOFade(1f, 0.5f);
            }
            yield return null;
        }
    }
}

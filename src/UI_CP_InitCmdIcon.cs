/*
 * Clickable icon that passes mouse-up to cb_click. Its ShowUp coroutine pops the icon in, then
 * loops a pulse and a fading effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UI_CP_InitCmdIcon : MonoBehaviour
{
    public Transform main;
    public SpriteRenderer ring;
    public SpriteRenderer sr_fx;

    public System.Action cb_click;

    public void OnMouseUp()
    {
        cb_click?.Invoke();
    }

    public IEnumerator ShowUp()
    {        
        // Snaps to 70% of the current X scale, then bounces back over 0.3 s, e.g. a scale of 2
        // drops to 1.4 and returns to 2.
        float scale = transform.localScale.x;
        transform.DOScale(scale * 0.7f, 0);
        transform.DOScale(scale * 1f, 0.3f).SetEase(Ease.InBounce);

        // The sound and looping effects start only after the pop-in has finished.
        yield return new WaitForSeconds(0.3f);

        SingletonCMN<SFX>.self.Play(SFX.lib.ac_new_stage_appear, SoundChannel.UI);

        main.DOScale(1.1f, 1).SetLoops(-1, LoopType.Yoyo);        

        sr_fx.gameObject.SetActive(true);
        // Each second sr_fx restarts from its starting scale and alpha, growing toward 2 while
        // fading to 0.
        sr_fx.transform.DOScale(2, 1).SetLoops(-1, LoopType.Restart);
        sr_fx.DOFade(0, 1).SetLoops(-1, LoopType.Restart);
    }

    void Update()
    {

    }
}

/*
 * Flashes the panel: it turns invisible at once, is visible within 0.01s, then fades out over 1s
 * after a 1s delay. It plays the completed or failed sound. The object stays active afterward.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;

public class UI_STG_NODE_INFO : MonoBehaviour
{
    public void Show (bool win = true) 
    {    
        gameObject.SetActive(true); 
        CanvasGroup cg = GetComponent<CanvasGroup>();
        cg.DOFade(0, 0);
        cg.DOFade(1, 0.01f);
        cg.DOFade(0, 1f).SetDelay(1f);

        //SFX //
        if (win)
        {
            SFX.self.Play(SFX.lib.ac_msn_completed);
        }
        else
        {
            SFX.self.Play(SFX.lib.ac_msn_failed);
        }
    }

}

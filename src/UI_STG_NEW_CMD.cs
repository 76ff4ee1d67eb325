/*
 * Announces a newly gained command. Show fades the panel in and shows the command's icon for 2
 * seconds. It then flies an item icon from that spot, passing the caller's callback to the flying
 * icon, and hides the panel half a second later. Calling Show again restarts the whole sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class UI_STG_NEW_CMD : MonoBehaviour
{
    public CanvasGroup cg;
    public GameObject group_icon;
    public UnityEngine.UI.Image icon;

    SD_Cmd sd_cmd;
    System.Action cb;

    public void Show (SD_Cmd sd_cmd_, System.Action cb_) {
        sd_cmd = sd_cmd_;
        cb = cb_;

        gameObject.SetActive(true);
        cg.alpha = 0f;
        cg.DOFade(1, 0.5f);

        // Cancels an earlier sequence or hide still running, so only the latest command's sequence
        // runs.
        StopAllCoroutines();
        StartCoroutine(proc_GetNewCmd());
    }

    IEnumerator proc_GetNewCmd () {
        group_icon.SetActive(true);
        icon.sprite = sd_cmd.GetIconSp();
        yield return new WaitForSeconds(2);
        group_icon.SetActive(false);

        // The flying icon is built from the command as an item; cb is handed to DoFlyIcon, not
        // called here.
        Item fly_item = new Item(sd_cmd);
        STG.self.ui.fly_icon.DoFlyIcon(fly_item, icon.transform.position, cb);
        yield return new WaitForSeconds(0.5f); 
        Hide();
    }

    public void Hide (float delay = 0) {
        StartCoroutine(proc_Hide(delay));
    }
    IEnumerator proc_Hide (float delay) {
        yield return new WaitForSeconds(delay);
        cg.DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.3f);
        gameObject.SetActive(false);
    }
}

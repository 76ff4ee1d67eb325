/*
 * Queues notices and releases them one at a time, at least 4 seconds apart. Show only enqueues.
 * Update then spawns a panel from the tp_panel template for the oldest entry when no notice is
 * busy. In capture mode, entries are still dequeued but no panel is made.
 */
using System.Collections.Generic;
using UnityEngine;

using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class UI_STG_IMP_NOTE : MonoBehaviour
{
    public List<Tuple<string, string, bool>> list = new List<Tuple<string, string, bool>>();
    public GameObject tp_panel;

    // STATUS
    bool busy;
    /// <summary>
    /// Seconds left before the next queued notice may show; counts down only while busy.
    /// </summary>
    float timer;

    public void Show (string title, string content, bool is_danger = false) {
        list.Add(new Tuple<string, string, bool>(title, content, is_danger));
    }

    void Update () {
        if (busy)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                busy = false;
            }
        }
        else
        {
            if (list.Count > 0)
            {
                busy = true;
                // Panels live for 5 seconds, so the next one can appear about a second before the
                // previous one is gone.
                timer = 4f;
                if (!STG_Debug.is_capture_mod)
                {
                    GameObject tmp_obj = Instantiate(tp_panel, transform);
                    tmp_obj.SetActive(true);
                    tmp_obj.GetComponent<UI_STG_IMP_NOTE_PANEL>().Show(list[0].First, list[0].Second, list[0].Third);
                }
                // Removed even when no panel was spawned, so capture mode drains the queue instead
                // of saving notices for later.
                list.RemoveAt(0);
            }
        }
    }

}

/*
 * Each frame shows campaign level progress: one slot appears for each level in the chapter, and a
 * completed icon for each level already finished.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class UI_CP_BOT_PROGRESS : MonoBehaviour
{
    public List<GameObject> items;
    public List<Image> icons;
    void Update()
    {
        if (CPMENU.cpscript == null)
        {
            return;
        }
        int cur = CPMENU.cpscript.cp_logic.level_completed;
        int max = CPMENU.cpscript.cp_logic.GetTotalLevelNum();
        RenderLevelProgress(cur, max);
    }

    public void RenderLevelProgress(int cur, int max)
    {
        // Example: with cur 2, max 4 and six items, icons 0 and 1 and items 0 to 3 show. icons
        // needs at least as many entries as items.
        for (int i = 0; i < items.Count; i++)
        {
            if (i < cur)
            {
                icons[i].gameObject.SetActive(true);
            }
            else
            {
                icons[i].gameObject.SetActive(false);
            }
            if (i < max)
            {
                items[i].SetActive(true);
            }
            else
            {
                items[i].SetActive(false);
            }
        }
    }
}

/*
 * Shows up to three upgrade pips as MulSp children, addressed in reverse order (index 2-i). Filled
 * pips use sprite 1 and empty ones sprite 0. A flash image can be moved onto one pip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_EQ_UPGRADE : MonoBehaviour
{
    public List<MulSp> list_msp = new List<MulSp>();
    public Image img_flash;
    
    bool inited = false;
    /// <summary>
    /// Children are appended once to any entries already in the list, and only the first three are
    /// used.
    /// </summary>
    void Init()
    {
        list_msp.AddRange(GetComponentsInChildren<MulSp>());
        inited = true;
    }
    public void SetValue(int cur, int max)
    {
        if (!inited)
            Init();

        // Example: cur 1, max 2: list[2] filled, list[1] empty, list[0] hidden.
        for (int i = 0; i < 3; i++)
        {
            list_msp[2 - i].gameObject.SetActive(false);
            if (i < max)
            {
                list_msp[2 - i].gameObject.SetActive(true);
                if (i < cur)
                {
                    list_msp[2 - i].setSprite(1, true);
                }
                else
                {
                    list_msp[2 - i].setSprite(0, true);
                }
            }
        }
    }
    
    /// <summary>
    /// ind uses the same reversed mapping as SetValue.
    /// </summary>
    public void SetFlash(int ind)
    {
        img_flash.gameObject.SetActive(true);
        img_flash.transform.localPosition = list_msp[2-ind].transform.localPosition;
    }

    public void StopFlash()
    {
        img_flash.gameObject.SetActive(false);
    }
}

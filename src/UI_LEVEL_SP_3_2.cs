/*
 * Shows a bar with a marker that follows the same value, and a row of slot icons where sprite 1
 * marks completed slots.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UI_LEVEL_SP_3_2 : UI_LEVEL_SP_UI
{

    public Image img_bar;
    public MulPos mul_pos;
    public List<MulSp> list_msp;

    public void SetProgress(float value)
    {
        img_bar.fillAmount = value;
        mul_pos.SetPos(value);
    }


    public void SetStateByIndex(int index ,int state)
    {
        list_msp[index].setSprite(state);
    }

    /// <summary>
    /// For example, completed_num 3 gives slots 0–2 sprite 1 and the rest sprite 0.
    /// </summary>
    public void SetState(int completed_num)
    {
        for (int i = 0; i < list_msp.Count; i++)
        {
            if(i<completed_num)
            {
                SetStateByIndex(i, 1);
            }
            else
            {
                SetStateByIndex(i, 0);
            }
        }
    }

}

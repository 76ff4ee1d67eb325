/*
 * Shows a bar, a flag for a signed enemy-minus-player value, and a row of slot icons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_LEVEL_SP_3_4 : UI_LEVEL_SP_UI
{
    public Image img_bar;
    public MulSp flag;
    public List<MulSp> list_msp;

    public void SetProgress(float value)
    {
        img_bar.fillAmount = value;
    }

    public void SetBarState(int ene_minus_player)
    {
        // Zero hides the flag, and ±2 or ±4 picks one of four sprites. Any other non-zero value
        // shows the flag with whatever sprite it last had.
        flag.gameObject.SetActive(ene_minus_player != 0);

        switch (ene_minus_player)
        {
            case 4:
                flag.setSprite(0);
                break;
            case 2:
                flag.setSprite(1);
                break;
            case -2:
                flag.setSprite(2);
                break;
            case -4:
                flag.setSprite(3);
                break;
            default:
                break;
        }

    }

    public void SetStateByIndex(int index, int state)
    {
        list_msp[index].setSprite(state);
    }

    public void SetState(int control_num)
    {
        // Here the first control_num slots get sprite 0 and the rest get sprite 1. For example,
        // control_num 2 with five slots gives 0,0,1,1,1.
        for (int i = 0; i < list_msp.Count; i++)
        {
            if (i < control_num)
            {
                SetStateByIndex(i, 0);
            }
            else
            {
                SetStateByIndex(i, 1);
            }
        }
    }
}

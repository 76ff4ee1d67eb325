/*
 * Shows up to seven rail slots, each taking its sprite index from a StageState value.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_LEVEL_SP_3_3 : UI_LEVEL_SP_UI
{
    public List<MulSp> list_msp;

    public void SetMaxNum(int numMax7)
    {
        // Always walks seven slots, so list_msp needs at least seven entries. A numMax7 of 4 shows
        // slots 0–3 and hides slots 4–6.
        for(int i = 0; i < 7; i++)
        {
            if(i>=numMax7)
                list_msp[i].gameObject.SetActive(false);
            else
                list_msp[i].gameObject.SetActive(true);
        }
    }

    public enum StageState { AVAILABLE, DEAD, UNAVAILABLE } // sprite index of a rail slot

    public void SetStateByIndex(int index, StageState state = StageState.AVAILABLE)
    {
        list_msp[index].setSprite((int)state);
    }

}

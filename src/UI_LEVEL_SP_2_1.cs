/*
 * Shows a row of slot icons. Sprite 1 marks completed slots, and slots at or past max_num are
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UI_LEVEL_SP_2_1 : UI_LEVEL_SP_UI
{
    public List<MulSp> list_msp;
    
    // Start is called before the first frame update
    public void Start()
    {
    }



    /// <summary>
    /// Example with seven slots, comleted_num 2 and max_num 5: slots 0–1 get sprite 1 and slots 2–4
    /// get sprite 0. Slots 5–6 are hidden, though they still get sprite 0.
    /// </summary>
    public void SetState(int comleted_num, int max_num = 5)
    {
        //设置状态
        for (int i = 0; i < list_msp.Count; i++)
        {
            if (i < comleted_num)
                list_msp[i].setSprite(1);
            else
                list_msp[i].setSprite(0);

            //open header
            if (i < max_num)
                list_msp[i].gameObject.SetActive(true);
            else
                list_msp[i].gameObject.SetActive(false);
        }
    }
}

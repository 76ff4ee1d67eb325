/*
 * Fills a three-icon progress panel that has a caption and a bar. Any setter marks the data as
 * live, so Start shows demo values only when nothing was set earlier.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UI_LEVEL_SP_1_3 : UI_LEVEL_SP_UI
{
    public List<MulColor> icon_mcs;
    public List<GameObject> icon_completes;

    public TextMeshProUGUI txt_des;
    public Image img_bar;

    private bool values_set;

	// Start is called before the first frame update
	public void Start()
	{
        // Demo values shown at start unless live data has already been set.
        if (values_set) return;
        SetIconStates(new int[] { 2, 1, 0 });
        SetText("Until Next Boss Hatch: 13");
        SetBarPercent(0.6f);
	}

    /// <summary>
    /// Needs at least three states, and at least three entries in each icon list.
    /// </summary>
    public void SetIconStates(int[] states)
    {
        for(int i = 0; i < 3; i++)
        {
            SetIconState(i, states[i]);
        }
    }

    public void SetIconState(int index, int state)
    {
        values_set = true;
        icon_mcs[index].setColor(state);
        // State 2 shows the complete marker, and states 0 and 1 hide it. Any other value changes
        // only the color.
        switch (state)
        {
            case 0:
            case 1:
                icon_completes[index].SetActive(false);
                break;
            case 2:
                icon_completes[index].SetActive(true);
                break;
        }
    }

    public void SetText(string value)
    {
        values_set = true;
        txt_des.text = value;
    }

    public void SetBarPercent(float value01)
    {
        values_set = true;
        img_bar.fillAmount = value01;
    }
}

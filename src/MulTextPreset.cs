/*
 * Applies one of several TextMeshPro color gradient presets to a text component. It picks
 * default_ind on Awake and uses the object's own TMP_Text when none is assigned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class MulTextPreset : MonoBehaviour
{
    public TMP_Text text;
    public int default_ind;

    [Header("Presets")]
    public List<TMP_Preset_Pair> tmp_presets;

    void Awake()
    {
        if(text == null)
        {
            text = this.gameObject.GetComponent<TMP_Text>();
        }
        this.SetPreset(default_ind);
    }

    public void SetPreset(int ind)
    {
        // An out-of-range index is ignored, leaving the current gradient in place.
        if (ind >= tmp_presets.Count)
        {
            return;
        }
        if (this.text == null)
        {
            return;
        }
        this.text.colorGradientPreset = this.tmp_presets[ind].color_gradient;
    }
}

/*
 * Serializable holder of one TextMeshPro colour gradient preset.
 */
using TMPro;

[System.Serializable]
public class TMP_Preset_Pair
{
    public TMP_ColorGradient color_gradient;
}

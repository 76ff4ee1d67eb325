using UnityEngine;

public class _2DxFX : MonoBehaviour
{
    /// <summary>
    /// Shared static flag, true by default.
    /// </summary>
    public static bool ActiveShadow = true; //  For future usage
}

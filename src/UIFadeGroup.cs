/*
 * A window whose animation mode is set to fade each time it is enabled.
 */
using UnityEngine;

public class UIFadeGroup : UI_WINDOW
{
    private void OnEnable()
    {
        scale_mode = ANI_MODE.FADE;
    }
}

/*
 * Each frame, makes the CanvasScaler match width on screens narrower than 16:9 and match height
 * otherwise, and scales its 1920×1080 reference by 2 - ui_scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperScreenFitter : MonoBehaviour
{
    public CanvasScaler scaler;

    void Update()
    {
        if(scaler == null)
        {
            scaler = GetComponent<CanvasScaler>();        
        }
        if(scaler == null)
        {
            return;
        }

        if ((float)Screen.width / Screen.height < 16f / 9)
        {
            scaler.matchWidthOrHeight = 0;
        }
        else
        {
            scaler.matchWidthOrHeight = 1;
        }
        Vector2 refRes = new Vector2(1920, 1080);
        // A ui_scale of 0.8 gives 2304×1296, and this larger reference draws the UI smaller.
        refRes = refRes + (refRes * (1 - SingletonCMN<GlobalObject>.self.settings.ui_scale));
        scaler.referenceResolution = refRes;
    }
}

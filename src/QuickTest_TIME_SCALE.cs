/*
 * Sets both the engine time scale and the stage's game time scale to the script's value, which
 * defaults to 1; a value of 0.5 halves both.
 */
using UnityEngine;

public class QuickTest_TIME_SCALE : QuickTestScript
{
    public override void OnStart()
    {
        base.OnStart();
        float scale = po.ObjValueAsFloat(1f);
        Time.timeScale = scale;
        STG.game_time_scale = scale;
    }
}

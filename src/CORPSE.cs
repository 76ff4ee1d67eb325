/*
 * Removes itself after a fixed lifetime: InitData resets timer to zero, and OnGameUpdate adds game
 * time and calls Die(true) once timer reaches 30.
 */
using UnityEngine;

public class CORPSE : STG_Unit
{

    public SD_UNIT soul_sd;
    public float timer;
    public override void InitData()
    {
        base.InitData();
        timer = 0;
    }

    public override void OnGameUpdate()
    {
        base.OnGameUpdate();
        timer += STG.game_delta_time;
        if (timer >= 30)
        {
            Die(true);
        }
    }


}

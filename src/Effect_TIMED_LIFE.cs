/*
 * Gives the target unit a finite lifetime, setting both its maximum and remaining life to "life".
 */
using UnityEngine;

public class Effect_TIMED_LIFE : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.max_life_time = sd.main.GetAsInt("life", 0);
        target.life_time = sd.main.GetAsInt("life", 0);
    }
}

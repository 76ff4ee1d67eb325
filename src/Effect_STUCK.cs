/*
 * Stops any current movement, then applies a -1 multiplicative mod to move speed.
 */
using UnityEngine;

public class Effect_STUCK : UnitEffect
{
    public override void OnStart()
    {
        base.OnStart();
        target.move?.Stop();
        target.unit_data.move_speed.CreateMod(ModAction.MUL, -1f, mods);
    }
}

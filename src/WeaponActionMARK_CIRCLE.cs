/*
 * Shows a circle marker of the parsed radius from from_pos to tar_pos, plus an optional visual
 * effect at tar_pos. The base timer, already set by base.Call, then continues the chain.
 */
using UnityEngine;


/// <summary>
/// A Circle is a marker of target area
/// </summary>
public class WeaponActionMARK_CIRCLE : WeaponActionMARK
{
    float radius;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        radius = parseObj.GetAsFloat("radius", 0);
    }

    public override void Call()
    {
        base.Call();

        marker = ConstData.CreateCircleMarker(radius);
        marker.Show(from_pos,tar_pos);
        if (!string.IsNullOrEmpty(vfx))
        {
            veffect = VEffect.CreateAtPos(vfx, tar_pos,null,true,0);
        }
    }
}

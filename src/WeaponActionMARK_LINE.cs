using UnityEngine;

/// <summary>
/// A Line is a marker of bearing direction
/// </summary>
public class WeaponActionMARK_LINE : WeaponActionMARK
{
    public override void Call()
    {
        base.Call();
        // The line runs from origin to target; the optional effect sits at the origin.
        marker = ConstData.CreateLineMarker();
        marker.Show(from_pos, tar_pos);
        if (!string.IsNullOrEmpty(vfx))
        {
            veffect = VEffect.CreateAtPos(vfx, from_pos,null,true,0);
        }
    }
}

/*
 * Spawns num pickables of both types around tar_pos. Each one is shifted by a random 2D offset
 * inside a circle of radius rd_offset, so with the default offset of 0 they all land on tar_pos.
 */
using UnityEngine;

/// <summary>
/// Spawn a RPG style item at the [to_pos]
/// </summary>
public class WeaponActionGenPickable : WeaponAction
{
    bool is_big;
    int num;
    float rd_offset;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);

        is_big = parseObj.GetAsBool("big",false);
        num = parseObj.GetAsInt("num", 1);
        rd_offset = parseObj.GetAsFloat("rd_offset", 0);
    }

    public override void Call()
    {
        base.Call();
        for(int i = 0; i < num; i++)
        {
            Pickable.GenPickable(tar_pos + (Vector3)Random.insideUnitCircle * rd_offset, is_big, Pickable.PickableType.BOTH);
        }
    }
}

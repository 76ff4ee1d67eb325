/*
 * Picks a random tar_pos around from_pos and continues the chain with it. With fixed_len the
 * direction is random but the distance is exactly offset. Otherwise the point lies anywhere within
 * that radius.
 */
using UnityEngine;

/// <summary>
/// Random tar_pos around from_pos
/// </summary>
public class WeaponActionRD_TAR_POS : WeaponAction
{
    bool fixed_len;
    float rd_offset;
    public override void Parse(ParsableObject parseObj)
    {
        base.Parse(parseObj);
        fixed_len = parseObj.GetAsBool("fixed_len", false);
        rd_offset = parseObj.GetAsFloat("offset", 0);
    }

    public override void Call()
    {
        base.Call();
        tar_pos = from_pos;

        if (fixed_len)
        {
            tar_pos += (Vector3)Random.insideUnitCircle.normalized * rd_offset;
        }
        else
        {
            tar_pos += (Vector3)Random.insideUnitCircle * rd_offset;
        }
        this.sd.Next(this, attacker, target, from_pos, tar_pos, base_damage);
    }
}

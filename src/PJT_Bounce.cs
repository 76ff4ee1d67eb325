/*
 * On each hit, after the inherited hit handling, picks a new flight direction. It is random by
 * default, or points toward the first unit not yet in hitted_units found within the remaining
 * travel distance of the landing point, then turned by a random spread.
 */
using UnityEngine;

public class PJT_Bounce : PJT_Through
{
    protected float rd_angle;
    public override void SetAsPO(ParsableObject parseObj)
    {
        base.SetAsPO(parseObj);
        rd_angle = parseObj.GetAsFloat("rd_angle", 0);
    }
    public override void Hit(STG_Unit bto)
    {
        base.Hit(bto);
        dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0);
        dir.Normalize();
        LayerMask   layerMask   = ConstData.GetLayerMask(fraction);
        var cols = Physics2D.OverlapCircleAll(to_pos, desired_length - flied_lenght, layerMask);
        if (cols != null)
        {
            foreach (var item in cols)
            {
                var unit = item.GetComponent<STG_Unit>();
                if (unit != null && !hitted_units.Contains(unit))
                {
                    dir = (Vector3)unit.GetBodyCenter() - transform.position;
                    dir.z = 0;
                    dir.Normalize();
                    // The turn is up to half of rd_angle degrees either way; rd_angle 30 gives a
                    // turn between -15 and 15 degrees.
                    dir = Quaternion.Euler(0, 0, Random.Range(-1f, 1f) * rd_angle / 2) * dir;
                    break;
                }
            }
        }

        if (res && res.face_enemy)
        {
            transform.up = dir;
        }
    }
}

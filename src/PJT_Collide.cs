/*
 * Gives a projectile a trigger circle and a kinematic body, and turns contact with a unit of a
 * fitting side into a hit.
 */
using UnityEngine;

public class PJT_Collide : PJTBase
{
    public override void SetAsPO(ParsableObject parseObj)
    {
        base.SetAsPO(parseObj);
        // Built only once: a reused res that already holds a collider keeps it, and col_rad
        // defaults to 0.
        if (res.col == null)
        {
            var col_rad = parseObj.GetAsFloat("col_rad", 0);
            res.col     = gameObject.AddComponent<CircleCollider2D>();
            res.col.radius  = col_rad;
            res.col.isTrigger   = true;
            res.rb = gameObject.AddComponent<Rigidbody2D>();
            res.rb.collisionDetectionMode    = CollisionDetectionMode2D.Continuous;
            res.rb.isKinematic  = true;
            res.rb.simulated  = true;
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        var unit    = collision.gameObject.GetComponentInParent<STG_Unit>();
        // Contacts count only while FIRED, so touches in the launch frame or after release are
        // ignored; FitFraction decides which side the unit must be on.
        if (unit && !unit.dead && state == PJT_STATE.FIRED && ConstData.FitFraction(fraction, unit.fraction))
        {
            if (unit.targetable)
            {
                Hit(unit);
            }
            else
            {
                // A non-targetable unit still ends in effects and the callback, but no unit is
                // passed.
                Hit(null);
            }
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        var unit    = collision.collider.gameObject.GetComponentInParent<STG_Unit>();
        if (unit && !unit.dead && state == PJT_STATE.FIRED && ConstData.FitFraction(fraction, unit.fraction))
        {
            if (unit.targetable)
            {
                Hit(unit);
            }
            else
            {
                Hit(null);
            }
        }
    }
}

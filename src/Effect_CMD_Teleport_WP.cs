/*
 * Dazzles nearby monster troops wherever a teleport lands. It listens on the static teleport event
 * of SK_TELEPORT_BASE, so it reacts to any teleport raised there, and it detaches at end.
 */
using UnityEngine;
using DG.Tweening;

/*
	effect "CMD_Teleport_WP"
		radius 10
	end
 */
public class Effect_CMD_Teleport_WP : CmdEffect {
    private float dazz_time;
    private float radius;

    public override void OnStart()
    {
        base.OnStart();
        // radius defaults to 5 when unset, and each dazzle lasts 5 seconds.
        radius = sd.main.GetAsFloat("radius", 5);
        dazz_time = 5;

        SK_TELEPORT_BASE.EVENT_TELEPORT_TO += OnTeleport;
    }

    public void OnTeleport(Vector2 wpos)
    {
        // The buffer limits one query to 40 colliders.
        Collider2D[] targets = new Collider2D[40];

        int numFound = Physics2D.OverlapCircleNonAlloc(wpos, radius, targets, ConstData.GetLayerMask(Fraction.MONSTER));

        if (numFound > 0)
        {
            for (int i = 0; i < numFound; i++)
            {
                STG_Unit u = targets[i].GetComponent<STG_Unit>();

                // Only TROOP units are dazzled, and the DAZZLE effect id must be present in the
                // effect table.
                if (u.sd.unit_type == UNIT_TYPE.TROOP)
                    u.effect_host.AddUnitEffect(SDBase<SD_Effect>.dic["DAZZLE"], null, dazz_time);
            }
        }
    }

    public override void OnEnd()
    {
        base.OnEnd();
        SK_TELEPORT_BASE.EVENT_TELEPORT_TO -= OnTeleport;
    }
}

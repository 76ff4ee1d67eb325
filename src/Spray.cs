/*
 * Short-range cone attack. Launch places the spray at from_pos, aims its particle effect at the
 * target's body center in the XY plane, and records every collider in a sector of range and angle
 * at that moment. After delay seconds, the recorded hits are applied through the weapon action's
 * definition. Then the pooled resource is released and this component destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RTSTools;
public class Spray : MonoBehaviour
{
    [HideInInspector]
    public Spray_Res res;

    [HideInInspector]
    public WeaponAction action;

    Vector3 last_start;

    Vector3 diff;

    [HideInInspector]
    public Fraction fraction;

    public virtual void Launch(STG_Unit target, Vector3 from_pos, STG_Unit attacker, SD_Weapon wp, int layer, float delay = 0.3f)
    {
        if (target == null)
        {
            return;
        }

        gameObject.SetActive(true);
        transform.position = from_pos;
        last_start = transform.position;
        Vector3 p2 = target.GetBodyCenter();
        diff = p2 - transform.position;
        // Zeroing z before normalizing keeps the aim flat in 2D.
        diff.z = 0f;
        diff.Normalize();

        res.ps.transform.right = diff;
        res.ps.Play();

        var num = GetVictims();

        StartCoroutine(proc_Hit(layer, attacker, num, delay));
    }

    public float angle = 30;

    public float range;

    List<Collider2D> hits = new List<Collider2D>();

    public virtual int GetVictims()
    {
        hits.Clear();
        int layer_mask = ConstData.GetLayerMask(fraction);

        var victims = RTSTools.Library.SecotrRaycast2D(transform.position, diff, range, angle, layer_mask);

        hits.AddRange(victims);

		return hits.Count;
    }

	private IEnumerator proc_Hit(int layer, STG_Unit attacker, int count, float delay)
    {
        yield return new WaitForSeconds(delay);
        for (int i = 0; i < count; i++)
        {
            var hit = hits[i];
            if (!(hit == null) && !(hit.gameObject == null))
            {
                STG_Unit component = hit.gameObject.GetComponent<STG_Unit>();
                // Skips colliders destroyed during the delay, untargetable units, the attacker and
                // units of its fraction; units that entered the cone during the delay are not hit.
                if (!(component == null) && component.targetable && !(component == attacker) &&
                    component.fraction != attacker.fraction)
                {
                    action.sd.Next(action, action.attacker, component, transform.position, transform.position, action.base_damage);
                }
            }
        }

        Release();
    }

    public void Release()
    {
        res.Release();

        Destroy(this);
    }
}

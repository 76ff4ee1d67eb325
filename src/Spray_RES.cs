/*
 * Pooled holder for a spray's particle system; ReInit reactivates the object when it is reused.
 */
using UnityEngine;

public class Spray_Res : PoolItem
{
    public ParticleSystem ps;

    public override void ReInit()
    {
        base.ReInit();
        gameObject.SetActive(true);
    }

    public override void Release()
    {
        base.Release();
    }
}

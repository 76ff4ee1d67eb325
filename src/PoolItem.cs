/*
 * Base for pooled objects; Release returns the item to its pool when one is set.
 */
using UnityEngine;

public class PoolItem : MonoBehaviour
{
    public Pool pool;

    public virtual void FirstInit() {}
    public virtual void ReInit() {}

    public virtual void Release()
    {
        if (pool != null)
            pool.ReleaseItem(this);
    }
}

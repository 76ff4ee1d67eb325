/*
 * Ties the object's z to its y, recomputing only after y changes. For example, y 5 gives z -0.95
 * and y -10 gives z -1.1.
 */
using UnityEngine;
using static ConstData;

public class RealTimeSort : MonoBehaviour
{
    float last_y;
    Vector3 p;
    void Start()
    {
        Sort();
    }

    void LateUpdate()
    {
        if (last_y == transform.position.y) return;
        Sort();
        last_y = transform.position.y;
    }

    public void Sort()
    {
        p = transform.position;
        p.z = p.y * 0.01f - 1f;
        transform.position = p;
    }

}

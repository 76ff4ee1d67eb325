/*
 * Sets the object's z to one hundredth of its y once at Start, so objects lower on screen get a
 * smaller z; for example, y 250 gives z 2.5. Call Sort again after moving the object.
 */
using UnityEngine;

public class StaticSort : MonoBehaviour
{
    void Start()
    {
        Sort();
    }

    public void Sort()
    {
        Vector3 pos = transform.position;
        pos.z = pos.y * 0.01f;
        transform.position = pos;
    }
}

/*
 * Registers every SpriteRenderer below con with this object's SpriteMerge at its world position
 * and local scale, then builds.
 */
using UnityEngine;

public class TestSPM : MonoBehaviour
{
    public Transform con;

    private void Start()
    {
        var spm = GetComponent<SpriteMerge>();
        foreach (var sr in con.GetComponentsInChildren<SpriteRenderer>())
        {
            spm.RegSprite(sr.sprite, sr.transform.position, sr.transform.localScale, 0f, default(Inctor2?), default(Color?));
        }
        spm.Build(false);
    }
}

/*
 * Pulses the sprite's size between 90% and 110% of its starting size along a sine wave.
 */
using UnityEngine;

public class TargetIndAni : MonoBehaviour
{
    public SpriteRenderer sr;
    Vector2 ori_size;
    void Start()
    {
        ori_size = sr.size;
    }

    void Update()
    {
        sr.size = ori_size * (1 + Mathf.Sin(Time.fixedTime * 5) * 0.1f);
    }
}

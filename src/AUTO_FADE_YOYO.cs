/*
 * Loops the assigned sprite's alpha forever, fading to transparent and back with each half lasting
 * time seconds.
 */
using DG.Tweening;

using UnityEngine;

public class AUTO_FADE_YOYO : MonoBehaviour
{
    public float time = 0.5f;
    public SpriteRenderer sr;
    void Start()
    {
        sr.DOFade( 0, time ).SetLoops(-1, LoopType.Yoyo);
    }
}

/*
 * Loops this object's scale forever between its current size and 0.9, taking 0.3 seconds each way.
 */
using DG.Tweening;

using UnityEngine;

public class AOTO_RESIZE_YOYO : MonoBehaviour
{
    void Start()
    {
        transform.DOScale( 0.9f, 0.3f ).SetLoops(-1, LoopType.Yoyo);
    }
}

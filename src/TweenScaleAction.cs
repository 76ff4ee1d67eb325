/*
 * Pulses the scale to 1.1 and back forever, one second each way.
 */
using UnityEngine;
using DG.Tweening;

public class TweenScaleAction : MonoBehaviour
{
    void Start()
    {
        transform.DOScale(1.1f, 1).SetLoops(-1, LoopType.Yoyo);
    }
}

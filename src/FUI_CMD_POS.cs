/*
 * Yoyos the scale toward 12 over one second, forever, starting in Start.
 */
using DG.Tweening;
using UnityEngine;

public class FUI_CMD_POS : MonoBehaviour
{
    void Start()
    {
        transform.DOScale(12, 1f).SetLoops(-1, LoopType.Yoyo);
    }
}

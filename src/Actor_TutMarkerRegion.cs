/*
 * Tutorial region marker animated with DOTween on five sprite layers. FadeIn snaps each layer to
 * an enlarged, transparent start, then shrinks and fades it in over half a second, and starts
 * endless spins on four layers. FadeOut tweens scale and alpha back to the start values over half
 * a second.
 */
using DG.Tweening;
using UnityEngine;

public class Actor_TutMarkerRegion : MonoBehaviour
{
    public SpriteRenderer sr_0;
    public SpriteRenderer sr_1;
    public SpriteRenderer sr_2;
    public SpriteRenderer sr_3;
    public SpriteRenderer sr_4;

    // Start is called before the first frame update
    public void Start()
    {

    }
    public void FadeIn()
    {
        // Zero-duration tweens set the start state. Layer 3 works at 0.9 of the others' scale, and
        // layer 1 fades in only to half alpha.
        sr_0.transform.DOScale(2, 0);
        sr_1.transform.DOScale(2, 0);
        sr_2.transform.DOScale(2, 0);
        sr_3.transform.DOScale(1.8f, 0);
        sr_4.transform.DOScale(2, 0);
        sr_0.transform.DOScale(1, 0.5f);
        sr_1.transform.DOScale(1, 0.5f);
        sr_2.transform.DOScale(1, 0.5f);
        sr_3.transform.DOScale(0.9f, 0.5f);
        sr_4.transform.DOScale(1, 0.5f);

        sr_0.DOFade(0, 0);
        sr_1.DOFade(0, 0);
        sr_2.DOFade(0, 0);
        sr_3.DOFade(0, 0);
        sr_4.DOFade(0, 0);
        sr_0.DOFade(1, 0.5f);
        sr_1.DOFade(0.5f, 0.5f);
        sr_2.DOFade(1f, 0.5f);
        sr_3.DOFade(1, 0.5f);
        sr_4.DOFade(1, 0.5f);

        // Incremental loops with FastBeyond360 keep adding 360 degrees, so the layers spin without
        // stopping, with periods of 5, 6, 10 and 12 seconds.
        sr_1.transform.DOLocalRotate(new Vector3(0, 0, 360), 5, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Incremental);
        sr_2.transform.DOLocalRotate(new Vector3(0, 0, 360), 6, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Incremental);
        sr_3.transform.DOLocalRotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Incremental);
        sr_4.transform.DOLocalRotate(new Vector3(0, 0, 360), 12, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Incremental);
    }
    /// <summary>
    /// Rotation tweens are not stopped here; only scale and alpha are tweened back.
    /// </summary>
    public void FadeOut()
    {
        sr_0.transform.DOScale(2, 0.5f);
        sr_1.transform.DOScale(2, 0.5f);
        sr_2.transform.DOScale(2, 0.5f);
        sr_3.transform.DOScale(1.8f, 0.5f);
        sr_4.transform.DOScale(2, 0.5f);
        sr_0.DOFade(0, 0.5f);
        sr_1.DOFade(0, 0.5f);
        sr_2.DOFade(0, 0.5f);
        sr_3.DOFade(0, 0.5f);
        sr_4.DOFade(0, 0.5f);
    }
}

/*
 * Tutorial attack marker animated with DOTween. FadeIn scales and fades the background, rings and
 * centre in from an enlarged, transparent state, starts endless spins on both rings and the
 * centre, and loops the arrow shrinking and fading every second. FadeOut kills the arrow's tweens,
 * then scales and fades every layer out over half a second.
 */
using DG.Tweening;
using UnityEngine;

public class Actor_TutMarker_Attack : MonoBehaviour
{
    public SpriteRenderer sr_bg;
    public SpriteRenderer sr_arrow;
    public SpriteRenderer sr_ring1;
    public SpriteRenderer sr_ring2;
    public SpriteRenderer sr_center;

    // Start is called before the first frame update
    public void Start()
    {

    }
    public void FadeIn()
    {
        sr_bg.transform.DOScale(2, 0);
        sr_ring1.transform.DOScale(2, 0);
        // Ring 2 works at a smaller scale: it starts at 0.6 and settles at 0.3, while the other
        // layers go from 2 to 1.
        sr_ring2.transform.DOScale(0.6f, 0);
        sr_center.transform.DOScale(2, 0);
        sr_bg.transform.DOScale(1, 0.5f);
        sr_ring1.transform.DOScale(1, 0.5f);
        sr_ring2.transform.DOScale(0.3f, 0.5f);
        sr_center.transform.DOScale(1, 0.5f);


        sr_bg.DOFade(0, 0);
        sr_ring1.DOFade(0, 0);
        sr_ring2.DOFade(0, 0);
        sr_center.DOFade(0, 0);

        sr_bg.DOFade(1, 0.5f);
        sr_ring1.DOFade(1, 0.5f);
        sr_ring2.DOFade(1, 0.5f);
        sr_center.DOFade(1, 0.5f);


        sr_arrow.transform.DOScale(1, 0);
        sr_arrow.DOFade(1, 0);
        // Restart loops snap the arrow back to scale 1 and full alpha at the start of each
        // one-second cycle, giving a repeating pulse.
        sr_arrow.transform.DOScale(0.5f, 1f).SetLoops(-1, LoopType.Restart);
        sr_arrow.DOFade(0f, 1f).SetLoops(-1, LoopType.Restart);

        sr_ring1.transform.DOLocalRotate(new Vector3(0, 0, 360), 6, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Incremental);
        sr_ring2.transform.DOLocalRotate(new Vector3(0, 0, 360), 10, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Incremental);
        sr_center.transform.DOLocalRotate(new Vector3(0, 0, 360), 12, RotateMode.FastBeyond360)
            .SetLoops(-1, LoopType.Incremental);
    }
    public void FadeOut()
    {

        // The arrow's endless loops are killed first, on both the renderer and its transform, so
        // they do not fight the fade-out tweens below; the ring spins keep running.
        sr_arrow.DOKill();
        sr_arrow.transform.DOKill();


        sr_bg.transform.DOScale(2, 0.5f);
        sr_arrow.transform.DOScale(2, 0.5f);
        sr_ring1.transform.DOScale(2, 0.5f);
        sr_ring2.transform.DOScale(0.6f, 0.5f);
        sr_center.transform.DOScale(2, 0.5f);
        sr_bg.DOFade(0, 0.5f);
        sr_arrow.DOFade(0, 0.5f);
        sr_ring1.DOFade(0, 0.5f);
        sr_ring2.DOFade(0, 0.5f);
        sr_center.DOFade(0, 0.5f);



    }
}

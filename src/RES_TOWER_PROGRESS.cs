/*
 * Progress ring for a resource tower: the two outer rings spin endlessly, and SetProgress writes a
 * clamped fill value into the progress sprite's material and switches all three colours while
 * monsters are near.
 */
using DG.Tweening;
using UnityEngine;

public class RES_TOWER_PROGRESS : MonoBehaviour
{
    public SpriteRenderer sr_ring1;
    public SpriteRenderer sr_ring2;

    Material mat;

    public MulColor mc_progress;
    public MulColor mc_ring1;
    public MulColor mc_ring2;

    public void Start()
    {
        // Relative, linear full turns looping forever; ring1 takes 10 seconds per turn and ring2
        // takes 20.
        sr_ring1.transform.DORotate(new Vector3(0, 0, 360), 10f, RotateMode.FastBeyond360).SetRelative(true).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);

        sr_ring2.transform.DORotate(new Vector3(0, 0, 360), 20f, RotateMode.FastBeyond360).SetRelative(true).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
    }

    private void OnEnable()
    {
        // Caches the renderer's material, so SetProgress works only after the component has been
        // enabled.
        mat = mc_progress.GetComponent<SpriteRenderer>().material;


    }

    /// <summary>
    /// from 0 to 1
    /// </summary>
    /// <param name="progress"></param>
    public void SetProgress(float progress, bool monster_nearby)
    {
        progress = Mathf.Clamp01(progress);
        mat.SetFloat("_Progress", progress);

        mc_progress.setColor(monster_nearby ? 1 : 0);
        mc_ring1.setColor(monster_nearby ? 1 : 0);
        mc_ring2.setColor(monster_nearby ? 1 : 0);
    }
}

/*
 * Marks a target point with a pulsing sprite. Init sets the scale to rel_size, then yoyos it down
 * to 0.8 times that every 2 seconds without end. Show places it on tar_pos. Fliker blinks the
 * sprite unless the object has been destroyed.
 */
using DG.Tweening;
using UnityEngine;


public class AttackMarker : MonoBehaviour
{
    public DOTweenAnimation dot;
    public float rel_size = 1f;

    private bool isDestroy;

    public virtual void Init()
    {
        transform.DOScale(rel_size, 0f);
        transform.DOScale(0.8f * rel_size, 2f).SetLoops(-1, LoopType.Yoyo);
    }

    public virtual void Show(Vector3 from_pos, Vector3 tar_pos)
    {
        gameObject.SetActive(true);
        transform.position = tar_pos;
    }

    private void Awake()
    {
        isDestroy = false;
    }
    private void OnDestroy()
    {
        // 当物体被销毁后，如果DoTween还有正在进行的tween动画，
        isDestroy = true;
    }

    public virtual void Fliker()
    {
        if (isDestroy == false)
        {
            var sr = GetComponent<SpriteRenderer>();
            if (sr == null)
            {
                return;
            }
            // Four yoyo loops fade out, in, out and in again, so the sprite blinks twice and ends
            // at its starting alpha.
            sr?.DOFade(0, 0.1f).SetLoops(4, LoopType.Yoyo);
        }
    }
}

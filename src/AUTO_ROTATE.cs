/*
 * Spins the object forever about its local Z axis at a constant rate, making one full turn every
 * |time| seconds.
 */
using UnityEngine;
using DG.Tweening;

public class AUTO_ROTATE : MonoBehaviour
{
    public float time = 0.5f;
    void Start()
    {
        // A positive time turns one way and a negative time turns the other, using -time as the
        // duration; zero starts no tween.
        if(time>0)
        {
            transform.DOLocalRotate(new Vector3( 0,0,360), time, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Incremental).SetEase( Ease.Linear );
        }
        else if( time < 0 )
        {
            transform.DOLocalRotate( new Vector3( 0, 0, -360 ), -time, RotateMode.LocalAxisAdd ).SetLoops( -1, LoopType.Incremental ).SetEase( Ease.Linear );
        }
    }
}

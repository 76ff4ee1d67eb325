/*
 * Spins the clouds object endlessly around the Y axis, one full turn every 180 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class CP_LS_Planet : MonoBehaviour
{
    public GameObject clouds;

    private void Start()
    {
        clouds.transform.DORotate(new Vector3(0, 360, 0), 180f, RotateMode.FastBeyond360).SetLoops(-1,LoopType.Incremental);        
    }

    private void Update()
    {
        
    }
}

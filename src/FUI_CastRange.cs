/*
 * Keeps this object on the hero unit and spins it without end.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class FUI_CastRange : MonoBehaviour
{
    private void Start()
    {
        // One full turn every 10 seconds, restarted each loop at constant speed.
        transform.DORotate(new Vector3(0f, 0f, 360f), 10, RotateMode.WorldAxisAdd).SetRelative(true).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
    }
    private void Update()
    {
        if (STG.self.hero_unit != null)
        {
            transform.position = STG.self.hero_unit.transform.position;
        }
    }
}

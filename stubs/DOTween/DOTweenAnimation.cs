// Stand-in for DG.Tweening.DOTweenAnimation (DOTween Pro component): only a field type in the game; its inspector-set tween was lost with the scene.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour { }
}

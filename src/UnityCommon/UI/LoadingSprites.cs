/*
 * An asset that holds an ordered sprite array; it is created from the Assets menu.
 */
using UnityEngine;

namespace UnityCommon.UI
{
    [CreateAssetMenu(fileName = "loading_sprites", menuName = "ScriptableObjects/LoadingSprites")]
    public class LoadingSprites : ScriptableObject
    {
        public Sprite[] loadingSprites;
    }
}

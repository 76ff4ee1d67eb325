/*
 * An asset holding a serialized array that pairs view name strings with prefab GameObjects,
 * created from the Assets menu.
 */
using System;
using UnityEngine;

namespace UnityCommon.UI
{
    [Serializable]
    public class View2Prefab
    {
        public string ViewName;
        public GameObject Prefab;
    }

    [CreateAssetMenu(fileName = "prefab_adapter", menuName = "ScriptableObjects/PrefabAdapter")]
    public class PrefabAdapter : ScriptableObject
    {
        public View2Prefab[] view2Prefabs;
    }
}

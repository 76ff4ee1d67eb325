// Stand-in for UnityEngine.ScriptableObject (Unity engine): CreateInstance fills serialized fields; Awake/OnEnable by reflection.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)ObjectOps.CreateScriptable(typeof(T), null);
    }
}

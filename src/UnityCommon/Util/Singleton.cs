using UnityEngine;

namespace UnityCommon.Util
{
    /// <summary>
    /// MonoBehaviour singleton: Inst finds the live instance or creates a GameObject holding T, kept
    /// across scene loads.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _inst;

        public static T Inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = FindObjectOfType<T>();
                    if (_inst == null)
                    {
                        _inst = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                    DontDestroyOnLoad(_inst.gameObject);
                }
                return _inst;
            }
        }

        public static T Instance => Inst;
    }
}

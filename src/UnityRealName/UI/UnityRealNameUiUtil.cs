/*
 * Finds or creates the persistent RealNameCanvas and the view objects under it, keyed by
 * GameObject name. Each created object is renamed to the name looked up later, so repeat calls
 * reuse the existing object instead of instantiating again.
 */
using UnityCommon.UI;
using UnityEngine;
using UnityEngine.UI;

namespace UnityRealName.UI
{
    public static class UnityRealNameUiUtil
    {
        /// <summary>
        /// DontDestroyOnLoad runs on every call, keeping the canvas across scene loads whether it
        /// was found or just created.
        /// </summary>
        public static Transform GetRealNameCanvas()
        {
            var parent = GameObject.Find("RealNameCanvas");
            if (parent == null)
            {
                parent = GameObject.Instantiate(UiUtil.GetViewPrefab("RealName", "RealNameCanvas"));
                parent.name = "RealNameCanvas";
            }
            GameObject.DontDestroyOnLoad(parent);
            return parent.transform;
        }
        

        public static T GetView<T>() where T : BaseUIView
        {
            return GetRealNameView<T>(GetRealNameCanvas());
        }

        /// <summary>
        /// A child named after the type, for example "AdditionInfoView", is reused; otherwise one
        /// is instantiated under parent, and a missing prefab yields null.
        /// </summary>
        public static T GetRealNameView<T>(Transform parent) where T : BaseUIView
        {
            Transform t = parent.Find(typeof(T).Name);
            if (t != null)
            {
                return t.GetComponent<T>();
            }
            else
            {
                return InstantiateRealNameView<T>(parent);
            }
        }

        /// <summary>
        /// Creates the view with no parent, so GetRealNameView will not find it later under the
        /// canvas.
        /// </summary>
        public static T InstantiateRealNameView<T>() where T : BaseUIView
        {
            GameObject prefab = UiUtil.GetViewPrefab<T>("RealName");
            if (prefab != null)
            {
                GameObject go = GameObject.Instantiate(prefab);
                go.name = typeof(T).Name;
                return UiUtil.GetOrAddComponent<T>(go);
            }
            return default;
        }

        public static T InstantiateRealNameView<T>(Transform parent) where T : BaseUIView
        {
            GameObject prefab = UiUtil.GetViewPrefab<T>("RealName");
            if (prefab != null)
            {
                GameObject go = GameObject.Instantiate(prefab, parent);
                go.name = typeof(T).Name;
                return UiUtil.GetOrAddComponent<T>(go);
            }
            return default;
        }
    }
}

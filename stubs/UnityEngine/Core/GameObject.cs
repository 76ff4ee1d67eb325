// Stand-in for UnityEngine.GameObject (Unity engine): components, activity, tags, layers, Find.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active_self = true;
        internal bool placeholder;
        internal bool is_asset;
        // Made by the game's code while playing (not by a scene load): its components' references start null.
        internal bool code_made;
        internal Scene scene_of;
        Transform _transform;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            code_made = SceneManager.building == null;
            ObjectOps.Register(this, typeof(Transform));
            if (components != null) foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asset, Type transformType)
        {
            this.name = name;
            is_asset = asset;
            ObjectOps.Register(this, transformType);
        }

        public Transform transform => _transform;
        internal void SetTransform(Transform t) => _transform = t;
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => active_self;
        public bool activeInHierarchy => ObjectOps.ActiveInHierarchy(this);
        public bool isStatic { get; set; }
        public Scene scene => scene_of;
        public bool CompareTag(string tag) => this.tag == tag;
        public void SetActive(bool value) => ObjectOps.SetActive(this, value);

        public T AddComponent<T>() where T : Component => (T)ObjectOps.AddComponent(this, typeof(T));
        public Component AddComponent(Type componentType) => ObjectOps.AddComponent(this, componentType);

        public T GetComponent<T>() => (T)(object)ObjectOps.GetComponent(this, typeof(T));
        public Component GetComponent(Type type) => ObjectOps.GetComponent(this, type);
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
        public T GetComponentInChildren<T>() => (T)(object)ObjectOps.GetComponentInChildren(this, typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)ObjectOps.GetComponentInChildren(this, typeof(T), includeInactive);
        public T GetComponentInParent<T>() => (T)(object)ObjectOps.GetComponentInParent(this, typeof(T), false);
        public T[] GetComponents<T>() => ObjectOps.Cast<T>(ObjectOps.GetComponents(this, typeof(T), false, false, false));
        public Component[] GetComponents(Type type) => ObjectOps.GetComponents(this, type, false, false, false).ToArray();
        public T[] GetComponentsInChildren<T>() => ObjectOps.Cast<T>(ObjectOps.GetComponents(this, typeof(T), true, false, false));
        public T[] GetComponentsInChildren<T>(bool includeInactive) => ObjectOps.Cast<T>(ObjectOps.GetComponents(this, typeof(T), true, false, includeInactive));
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => ObjectOps.GetComponents(this, type, true, false, includeInactive).ToArray();
        /// <summary>
        /// options is not passed on here, so it has no effect; in Unity RequireReceiver logs an
        /// error when no component has the method.
        /// </summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options) => ObjectOps.SendMessage(this, methodName, value, true, false);
        public void SendMessage(string methodName, SendMessageOptions options) => ObjectOps.SendMessage(this, methodName, null, false, false);
        /// <summary>
        /// options is ignored here as well, unlike Unity.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver) => ObjectOps.Broadcast(this, methodName, parameter, true);

        public static GameObject Find(string name) => ObjectOps.FindGameObject(name);
        public static GameObject FindGameObjectWithTag(string tag) => ObjectOps.FindWithTag(tag);
    }

}

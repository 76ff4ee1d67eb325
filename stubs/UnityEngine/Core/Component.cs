// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine): forwards to its GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool core_awoken, core_started, core_enabled;
        public Component() { go = ObjectOps.constructing; }
        public GameObject gameObject => go;
        /// <summary>
        /// transform is null when the component has no GameObject, where in Unity every component
        /// has one.
        /// </summary>
        public Transform transform => go?.transform;
        public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string tag) => go.CompareTag(tag);

        public T GetComponent<T>() => go.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => go.GetComponentInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
    }

    public class Behaviour : Component
    {
        internal bool enabled_flag = true;
        public bool enabled { get => enabled_flag; set => ObjectOps.SetEnabled(this, value); }
        public bool isActiveAndEnabled => enabled_flag && go != null && go.activeInHierarchy && !destroyed;
    }
}

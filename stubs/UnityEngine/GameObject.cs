// Stand-in for the Unity engine: game objects, components and behaviours.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            var t = new Transform();
            t.gameObject = this;
            components.Add(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only the flag changes here; Unity also runs OnEnable or OnDisable and, on first
        /// activation, Awake.
        /// </summary>
        public void SetActive(bool value) { activeSelf = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>A MonoBehaviour's Awake runs at once, as the engine runs it for an added component.</summary>
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            // Awake runs here even on an inactive object; Unity defers it until the object becomes
            // active.
            if (c is MonoBehaviour mb) MonoBehaviour.RunAwake(mb);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default;
        }

        /// <summary>In hierarchy order: an object's own components, then each child's branch in turn.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
            {
                if (c is T t) found.Add(t);
            }
            foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, found);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        internal override string GetName() { return gameObject != null ? gameObject.name : base.GetName(); }

        internal override void SetName(string value)
        {
            if (gameObject != null) gameObject.name = value;
            else base.SetName(value);
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] private bool _started;

        internal static void RunAwake(MonoBehaviour mb) { Call(mb, "Awake"); }

        /// <summary>
        /// Stand-in only: plays the engine's first frame for a placed object, calling Start once on
        /// each enabled MonoBehaviour of the active objects under root, in hierarchy order.
        /// </summary>
        public static void InvokeStart(GameObject root)
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if (mb._started || !mb.enabled || mb.destroyed) continue;
                mb._started = true;
                Call(mb, "Start");
            }
        }

        /// <summary>Finds the most derived parameterless method of that name, public or private.</summary>
        private static void Call(MonoBehaviour mb, string method)
        {
            for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m == null) continue;
                // An exception from Awake or Start reaches the caller here; Unity logs it and
                // carries on.
                m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
                return;
            }
        }
    }
}

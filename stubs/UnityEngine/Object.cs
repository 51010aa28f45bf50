// Stand-in for the Unity engine: the base object with Unity's null semantics, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }

        internal virtual string GetName() { return _name; }
        internal virtual void SetName(string value) { _name = value; }

        /// <summary>A destroyed object compares equal to null, as the engine's objects do.</summary>
        public static bool operator ==(Object x, Object y)
        {
            if (x is null || y is null) return !Alive(x) && !Alive(y);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return Alive(o); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        private static bool Alive(Object o) { return !(o is null) && !o.destroyed; }

        /// <summary>There is no scene loading in the stand-in, so every object already survives.</summary>
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary>Immediate in the stand-in, which has no frames to defer to.</summary>
        public static void Destroy(Object obj) { DestroyImmediate(obj); }

        public static void DestroyImmediate(Object obj)
        {
            if (!Alive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                go.transform.parent = null;
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                // A transform goes only with its object, as in the engine.
                if (c is Transform) return;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        /// <summary>A shallow copy of the object's fields; Mesh and Material refine it.</summary>
        internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            T copy = Copy(original, null);
            if (copy is GameObject go && original is GameObject src)
            {
                // A root copy keeps the world pose the original had.
                go.transform.position = src.transform.position;
                go.transform.rotation = src.transform.rotation;
            }
            return copy;
        }

        /// <summary>The copy keeps the original's local pose under the new parent.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Copy(original, parent);
        }

        private static T Copy<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go) return (T)(Object)new HierarchyCopy().Run(go, parent);
            if (original is Component c) return (T)(Object)new HierarchyCopy().Run(c.gameObject, parent).components[c.gameObject.components.IndexOf(c)];
            Object copy = original.CloneObject();
            copy.destroyed = false;
            copy._name = original.name + "(Clone)";
            return (T)copy;
        }

        /// <summary>
        /// Copies a GameObject hierarchy: every object and component, with field values copied the
        /// way the engine serializes them (arrays, lists and [Serializable] classes deeply; readonly
        /// fields, fields marked [NonSerialized] and other library types such as dictionaries are
        /// left as the new component made them), and references to objects inside the hierarchy
        /// pointed at their copies. The copies' Awake methods run last.
        /// </summary>
        private sealed class HierarchyCopy
        {
            private readonly Dictionary<object, object> _map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            private readonly List<(Component from, Component to)> _pairs = new List<(Component, Component)>();

            internal GameObject Run(GameObject original, Transform parent)
            {
                GameObject root = Shell(original, parent);
                root.name = original.name + "(Clone)";
                foreach (var (from, to) in _pairs) CopyFields(from, to, from.GetType(), typeof(Component));
                foreach (var (_, to) in _pairs)
                {
                    if (to is MonoBehaviour mb) MonoBehaviour.RunAwake(mb);
                }
                return root;
            }

            private GameObject Shell(GameObject original, Transform parent)
            {
                var go = new GameObject(original.name);
                go.activeSelf = original.activeSelf;
                _map[original] = go;
                _map[original.transform] = go.transform;
                Transform t = go.transform, o = original.transform;
                if (parent != null) t.SetParent(parent, false);
                t.localPosition = o.localPosition;
                t.localRotation = o.localRotation;
                t.localScale = o.localScale;
                foreach (Component c in original.components)
                {
                    if (c is Transform) continue;
                    var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = go;
                    go.components.Add(copy);
                    _map[c] = copy;
                    _pairs.Add((c, copy));
                }
                foreach (Transform child in o.children) Shell(child.gameObject, t);
                return go;
            }

            private void CopyFields(object from, object to, Type type, Type stop)
            {
                for (; type != null && type != stop && type != typeof(object); type = type.BaseType)
                {
                    foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (Value(f.GetValue(from), out object v)) f.SetValue(to, v);
                    }
                }
            }

            /// <summary>False when the type is one the engine does not copy; the copy then keeps its own value.</summary>
            private bool Value(object v, out object result)
            {
                result = v;
                if (v == null || v is string || v.GetType().IsValueType) return true;
                if (v is Object uo)
                {
                    result = _map.TryGetValue(uo, out object mapped) ? mapped : uo;
                    return true;
                }
                if (_map.TryGetValue(v, out object done)) { result = done; return true; }
                Type t = v.GetType();
                if (v is Array a)
                {
                    Array arr = Array.CreateInstance(t.GetElementType(), a.Length);
                    _map[v] = arr;
                    for (int i = 0; i < a.Length; i++) arr.SetValue(Value(a.GetValue(i), out object e) ? e : null, i);
                    result = arr;
                    return true;
                }
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var list = (IList)Activator.CreateInstance(t);
                    _map[v] = list;
                    foreach (object item in (IList)v) list.Add(Value(item, out object e) ? e : null);
                    result = list;
                    return true;
                }
                if (t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly)
                {
                    object plain = RuntimeHelpers.GetUninitializedObject(t);
                    _map[v] = plain;
                    CopyFields(v, plain, t, null);
                    result = plain;
                    return true;
                }
                return false;
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }
}

// Stand-in for the Unity engine: the transform hierarchy (local pose, world pose, parenting).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get; internal set; }

        public Transform root { get { return parent == null ? this : parent.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A direct child with this exact name, or null.</summary>
        public Transform Find(string n)
        {
            // Compares whole names of direct children only; Unity's Find also takes a path such as
            // "a/b" and walks down it, which this stub does not.
            foreach (Transform c in children)
            {
                if (c.name == n) return c;
            }
            return null;
        }

        /// <summary>True for this transform itself and for anything below p.</summary>
        public bool IsChildOf(Transform p)
        {
            for (Transform t = this; t != null; t = t.parent)
            {
                if (t == p) return true;
            }
            return false;
        }

        /// <summary>A snapshot of the children, so the hierarchy may change while it is walked.</summary>
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parent != null) parent.children.Remove(this);
            parent = p;
            if (p != null) p.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            Vector3 ps = p != null ? p.lossyScale : Vector3.one;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        /// <summary>The diagonal of the world matrix with the world rotation taken out.</summary>
        public Vector3 lossyScale
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(rotation), Vector3.one) * localToWorldMatrix;
                return new Vector3(m.m00, m.m11, m.m22);
            }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
                return parent == null ? local : parent.localToWorldMatrix * local;
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 q = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parent == null ? q : parent.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 q = (parent == null ? p : parent.InverseTransformPoint(p)) - localPosition;
            q = Quaternion.Inverse(localRotation) * q;
            return new Vector3(Div(q.x, localScale.x), Div(q.y, localScale.y), Div(q.z, localScale.z));
        }

        private static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }
}

// Stand-in for the Unity engine: meshes, materials, renderers, particles, colliders and the other
// components the mod touches. Nothing is drawn; the components keep the state the mod sets and reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];
        private Vector3[] _normals = new Vector3[0];
        private Vector2[] _uv = new Vector2[0];
        private int[] _triangles = new int[0];

        public Bounds bounds { get; private set; }

        // The arrays go in and come out as copies, so a mesh and its Instantiate copy never share one.
        public Vector3[] vertices { get { return (Vector3[])_vertices.Clone(); } set { _vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])_normals.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])_uv.Clone(); } set { _uv = (Vector2[])value.Clone(); } }

        /// <summary>Setting the triangles also recomputes the bounds, as the engine does.</summary>
        public int[] triangles
        {
            get { return (int[])_triangles.Clone(); }
            set
            {
                _triangles = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        /// <summary>The box around the vertices that the triangles use.</summary>
        public void RecalculateBounds()
        {
            if (_triangles.Length == 0)
            {
                bounds = default;
                return;
            }
            var b = new Bounds(_vertices[_triangles[0]], Vector3.zero);
            foreach (int i in _triangles) b.Encapsulate(_vertices[i]);
            bounds = b;
        }

        /// <summary>Each vertex gets the normalized sum of the area-weighted normals of its triangles.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[_vertices.Length];
            for (int t = 0; t + 2 < _triangles.Length; t += 3)
            {
                int a = _triangles[t], b = _triangles[t + 1], c = _triangles[t + 2];
                Vector3 face = Vector3.Cross(_vertices[b] - _vertices[a], _vertices[c] - _vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            _normals = n;
        }
    }

    /// <summary>
    /// A material carries a fixed set of named properties, those it was made with; HasProperty
    /// answers for them, and setting a property it does not carry changes nothing.
    /// </summary>
    public class Material : Object
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>Stand-in only: a material made with the given property names (e.g. "_Color", "_MainTex").</summary>
        public Material(string name, params string[] propertyNames)
        {
            this.name = name;
            foreach (string p in propertyNames) _properties[p] = null;
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (var kv in source._properties) _properties[kv.Key] = kv.Value;
        }

        internal override Object CloneObject() { return new Material(this); }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string propertyName) { return _properties.ContainsKey(propertyName); }

        private void Set(string propertyName, object value)
        {
            if (_properties.ContainsKey(propertyName)) _properties[propertyName] = value;
        }

        public void SetFloat(string propertyName, float value) { Set(propertyName, value); }
        public void SetColor(string propertyName, Color value) { Set(propertyName, value); }
        public void SetTexture(string propertyName, Texture value) { Set(propertyName, value); }

        public float GetFloat(string propertyName) { return _properties.TryGetValue(propertyName, out object v) && v is float f ? f : 0f; }

        public Color GetColor(string propertyName) { return _properties.TryGetValue(propertyName, out object v) && v is Color c ? c : default; }

        public Texture GetTexture(string propertyName) { return _properties.TryGetValue(propertyName, out object v) ? v as Texture : null; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        private Material[] _materials = new Material[0];
        [NonSerialized] private bool _ownMaterials;

        public bool enabled { get; set; } = true;

        public Material[] sharedMaterials
        {
            get { return (Material[])_materials.Clone(); }
            set
            {
                _materials = (Material[])value.Clone();
                _ownMaterials = false;
            }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }

        /// <summary>The first read gives this renderer its own copies of its materials.</summary>
        public Material material
        {
            get
            {
                if (!_ownMaterials)
                {
                    for (int i = 0; i < _materials.Length; i++)
                    {
                        if (_materials[i] == null) continue;
                        _materials[i] = new Material(_materials[i]);
                        _materials[i].name += " (Instance)";
                    }
                    _ownMaterials = true;
                }
                return sharedMaterial;
            }
            set
            {
                if (_materials.Length == 0) _materials = new Material[1];
                _materials[0] = value;
                _ownMaterials = true;
            }
        }

        /// <summary>The world box around the mesh's own bounds carried through this object's transform.</summary>
        public Bounds bounds
        {
            get
            {
                MeshFilter mf = GetComponent<MeshFilter>();
                if (mf == null || mf.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                Bounds local = mf.sharedMesh.bounds;
                Vector3 c = local.center, e = local.extents;
                var world = new Bounds(transform.TransformPoint(c - e), Vector3.zero);
                for (int i = 1; i < 8; i++)
                {
                    world.Encapsulate(transform.TransformPoint(c + new Vector3(
                        (i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                }
                return world;
            }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class ParticleSystemRenderer : Renderer
    {
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear
    }

    public sealed class ParticleSystem : Component
    {
        private bool _emissionEnabled = true;

        public bool isPlaying { get; private set; } = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this })
            {
                ps.isPlaying = false;
            }
        }

        /// <summary>A view on its particle system: setting enabled changes the system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled { get { return _system._emissionEnabled; } set { _system._emissionEnabled = value; } }
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public sealed class Rigidbody : Component
    {
    }

    public sealed class Light : Behaviour
    {
    }

    public sealed class LODGroup : Component
    {
        public bool enabled { get; set; } = true;
    }
}

/*
 * Loads a binary catalog of dish layouts from embedded resources once, on first use, and caches
 * its meshes, textures, per-texture materials and per-dish layouts. Every public accessor calls
 * EnsureLoaded first, so callers never need to load the catalog themselves. The catalog lists mesh
 * and texture resource files by name; LoadMesh and LoadTex decode those files, and WithMips
 * rebuilds textures with mipmaps. Each dish layout holds collider bounds and four stage lists of
 * placed instances. The class also provides the embedded-resource reader and the icon loader that
 * the dishes use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Holds one dish's collider center and size and its four stage instance lists, read from the
    /// catalog in the order Stage10, Stage6, Stage3, Stage0.
    /// </summary>
    internal sealed class V120DishLayout
    {
        internal string Id;
        internal Vector3 ColliderCenter;
        internal Vector3 ColliderSize;
        internal V120Inst[] Stage10;
        internal V120Inst[] Stage6;
        internal V120Inst[] Stage3;
        internal V120Inst[] Stage0;
    }

    /// <summary>
    /// Stores one catalog record. Mesh and Tex are read as 16-bit integers, Matrix holds 16 floats
    /// in file order, and Vessel is true for any nonzero flag byte.
    /// </summary>
    internal sealed class V120Inst
    {
        internal int Mesh;
        internal int Tex;
        internal float[] Matrix;
        internal float Gloss;
        internal bool Vessel;
        internal string Name;
    }

    internal static class V120LayoutBank
    {
        /// <summary>
        /// Keyed by layout Id. A later entry with the same Id replaces the earlier one.
        /// </summary>
        private static readonly Dictionary<string, V120DishLayout> Dishes = new Dictionary<string, V120DishLayout>();
        private static bool _loaded;
        private static Mesh[] _meshes;
        private static Texture2D[] _textures;
        private static Material[] _materials;

        internal static V120DishLayout Get(string id)
        {
            EnsureLoaded();
            V120DishLayout d;
            // Returns null for an unknown id, including when loading failed.
            return Dishes.TryGetValue(id, out d) ? d : null;
        }

        internal static Mesh MeshAt(int index)
        {
            EnsureLoaded();
            // Out-of-range indices and a failed load both return null rather than throwing.
            return (_meshes != null && index >= 0 && index < _meshes.Length) ? _meshes[index] : null;
        }

        internal static Texture2D TextureAt(int index)
        {
            EnsureLoaded();
            return (_textures != null && index >= 0 && index < _textures.Length) ? _textures[index] : null;
        }

        /// <summary>
        /// Returns a new material clone on every call, so each instance can have its own gloss.
        /// Smoothness is the clamped gloss and metallic is a quarter of the gloss. For example,
        /// gloss 0.8 gives 0.8 and 0.2, and gloss 1.6 gives 1 and 0.4.
        /// </summary>
        internal static Material MaterialAt(int texIndex, float gloss)
        {
            EnsureLoaded();
            if (_materials == null || texIndex < 0 || texIndex >= _materials.Length) return null;
            Material baseMat = _materials[texIndex];
            if (baseMat == null) return null;
            Material m = new Material(baseMat);
            m.name = baseMat.name + "_g";
            if (m.HasProperty("_Glossiness")) m.SetFloat("_Glossiness", Mathf.Clamp01(gloss));
            if (m.HasProperty("_Smoothness")) m.SetFloat("_Smoothness", Mathf.Clamp01(gloss));
            if (m.HasProperty("_Metallic")) m.SetFloat("_Metallic", Mathf.Clamp01(gloss * 0.25f));
            return m;
        }

        internal static void EnsureLoaded()
        {
            if (_loaded) return;
            // The flag is set before reading, so a missing or malformed catalog is logged once and
            // is not retried on later calls.
            _loaded = true;
            byte[] data = ReadResource("layouts.bin");
            if (data == null || data.Length < 8) { Plugin.Log.LogError("V120 layouts.bin missing."); return; }
            using (MemoryStream ms = new MemoryStream(data))
            using (BinaryReader br = new BinaryReader(ms))
            {
                // The header is a four-character tag and a 32-bit version, and only version 1 is
                // accepted. After that come the mesh file list, the texture file list, and the
                // dish records.
                string magic = new string(br.ReadChars(4));
                if (magic != "GF12") { Plugin.Log.LogError("Bad V120 layout magic."); return; }
                int version = br.ReadInt32();
                if (version != 1) { Plugin.Log.LogError("Unsupported V120 layout version " + version); return; }

                int meshCount = br.ReadInt32();
                _meshes = new Mesh[meshCount];
                for (int i = 0; i < meshCount; i++)
                {
                    string f = ReadString(br);
                    _meshes[i] = LoadMesh(f, Path.GetFileNameWithoutExtension(f));
                }

                int texCount = br.ReadInt32();
                _textures = new Texture2D[texCount];
                _materials = new Material[texCount];

                // Every material clones one source material, with "Bread" tried first and
                // "FeastMountains" second. If neither is found, each slot in _materials stays null
                // and MaterialAt returns null.
                Material reused = SerpentsHollowVisuals.MaterialFromPublic("Bread");
                if (reused == null) reused = SerpentsHollowVisuals.MaterialFromPublic("FeastMountains");

                for (int i = 0; i < texCount; i++)
                {
                    string f = ReadString(br);
                    Texture2D t = LoadTex(f, "V120_" + Path.GetFileNameWithoutExtension(f));
                    _textures[i] = t;
                    if (reused != null)
                    {
                        Material mat = new Material(reused);
                        mat.name = "V120Mat_" + i;
                        if (t != null)
                        {
                            // Both texture property names are set so the texture applies whether
                            // the shader uses _MainTex or _BaseMap.
                            if (mat.HasProperty("_MainTex")) mat.SetTexture("_MainTex", t);
                            if (mat.HasProperty("_BaseMap")) mat.SetTexture("_BaseMap", t);
                        }
                        _materials[i] = mat;
                    }
                }

                int dishCount = br.ReadInt32();
                for (int i = 0; i < dishCount; i++)
                {
                    V120DishLayout d = new V120DishLayout();
                    d.Id = ReadString(br);
                    d.ColliderCenter = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                    d.ColliderSize = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                    d.Stage10 = ReadStage(br);
                    d.Stage6 = ReadStage(br);
                    d.Stage3 = ReadStage(br);
                    d.Stage0 = ReadStage(br);
                    Dishes[d.Id] = d;
                }
            }
            Plugin.Log.LogInfo("V120 layouts loaded: " + Dishes.Count + " dishes, " +
                               (_meshes != null ? _meshes.Length : 0) + " meshes, " +
                               (_textures != null ? _textures.Length : 0) + " textures.");
        }

        /// <summary>
        /// Each record is two 16-bit integers, 16 matrix floats, a gloss float, a flag byte and a
        /// length-prefixed name. The records must be read in exactly this order to stay aligned.
        /// </summary>
        private static V120Inst[] ReadStage(BinaryReader br)
        {
            int n = br.ReadInt32();
            V120Inst[] a = new V120Inst[n];
            for (int i = 0; i < n; i++)
            {
                V120Inst it = new V120Inst();
                it.Mesh = br.ReadInt16();
                it.Tex = br.ReadInt16();
                it.Matrix = new float[16];
                for (int k = 0; k < 16; k++) it.Matrix[k] = br.ReadSingle();
                it.Gloss = br.ReadSingle();
                it.Vessel = br.ReadByte() != 0;
                it.Name = ReadString(br);
                a[i] = it;
            }
            return a;
        }

        /// <summary>
        /// Strings are a 16-bit unsigned byte length followed by that many UTF-8 bytes, so a zero
        /// length gives an empty string.
        /// </summary>
        private static string ReadString(BinaryReader br)
        {
            int len = br.ReadUInt16();
            byte[] b = br.ReadBytes(len);
            return Encoding.UTF8.GetString(b);
        }

        /// <summary>
        /// The mesh file is a four-character tag, a version (1 only), a vertex count and an index
        /// count. Those are followed by positions as three floats each, UVs as two floats each, and
        /// indices as 32-bit ints. Normals and bounds are recomputed rather than stored.
        /// </summary>
        private static Mesh LoadMesh(string fileName, string meshName)
        {
            byte[] data = ReadResource(fileName);
            if (data == null || data.Length < 12) { Plugin.Log.LogError("Missing baked mesh " + fileName); return null; }
            using (MemoryStream ms = new MemoryStream(data))
            using (BinaryReader br = new BinaryReader(ms))
            {
                string magic = new string(br.ReadChars(4));
                if (magic != "PBFM") { Plugin.Log.LogError("Bad mesh magic in " + fileName); return null; }
                int version = br.ReadInt32();
                if (version != 1) { Plugin.Log.LogError("Unsupported mesh version in " + fileName); return null; }
                int vc = br.ReadInt32();
                int ic = br.ReadInt32();
                Vector3[] verts = new Vector3[vc];
                for (int i = 0; i < vc; i++) verts[i] = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                Vector2[] uvs = new Vector2[vc];
                for (int i = 0; i < vc; i++) uvs[i] = new Vector2(br.ReadSingle(), br.ReadSingle());
                int[] idx = new int[ic];
                for (int i = 0; i < ic; i++) idx[i] = br.ReadInt32();

                Mesh mesh = new Mesh();
                mesh.name = meshName;
                mesh.vertices = verts;
                mesh.uv = uvs;
                mesh.triangles = idx;
                mesh.RecalculateNormals();
                mesh.RecalculateBounds();
                return mesh;
            }
        }

        private static Texture2D LoadTex(string fileName, string name)
        {
            byte[] data = ReadResource(fileName);
            if (data == null || data.Length == 0) { Plugin.Log.LogError("Missing texture " + fileName); return null; }
            // The 2x2 size is only a placeholder, because LoadImage resizes the texture to the
            // decoded image. The decoded copy is destroyed once its mipmapped copy exists.
            Texture2D raw = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            if (!ImageConversion.LoadImage(raw, data, false)) { Plugin.Log.LogError("Failed to decode " + fileName); GameObject.Destroy(raw); return null; }
            Texture2D mipped = WithMips(raw, name);
            GameObject.Destroy(raw);
            return mipped;
        }

        /// <summary>
        /// Reads pixels directly when the texture is readable. Otherwise it blits the texture to a
        /// temporary RenderTexture and reads that back, restoring the previously active
        /// RenderTexture. The result is a new RGBA32 texture with generated mipmaps, clamp wrap and
        /// trilinear filtering, and it stays readable.
        /// </summary>
        internal static Texture2D WithMips(Texture src, string name)
        {
            if (src == null) return null;
            int w = src.width, h = src.height;
            Color[] px = null;
            Texture2D readable = src as Texture2D;
            if (readable != null && readable.isReadable)
            {
                try { px = readable.GetPixels(); } catch { px = null; }
            }
            if (px == null)
            {
                RenderTexture rt = RenderTexture.GetTemporary(w, h, 0, RenderTextureFormat.ARGB32);
                Graphics.Blit(src, rt);
                RenderTexture prev = RenderTexture.active;
                RenderTexture.active = rt;
                Texture2D tmp = new Texture2D(w, h, TextureFormat.RGBA32, false);
                tmp.ReadPixels(new Rect(0, 0, w, h), 0, 0);
                tmp.Apply(false, false);
                RenderTexture.active = prev;
                RenderTexture.ReleaseTemporary(rt);
                px = tmp.GetPixels();
                GameObject.Destroy(tmp);
            }
            Texture2D t = new Texture2D(w, h, TextureFormat.RGBA32, true);
            t.name = string.IsNullOrEmpty(name) ? "V120_mips" : name;
            t.wrapMode = TextureWrapMode.Clamp;
            t.filterMode = FilterMode.Trilinear;
            t.anisoLevel = 8;
            t.SetPixels(px);
            t.Apply(true, false);
            return t;
        }

        /// <summary>
        /// Matches a manifest resource by exact name or by suffix, without regard to case. A match
        /// whose name contains "v120" wins immediately; otherwise the first match found is kept. A
        /// missing resource is logged and returns null.
        /// </summary>
        internal static byte[] ReadResource(string fileName)
        {
            Assembly asm = typeof(V120LayoutBank).Assembly;
            string[] names = asm.GetManifestResourceNames();
            string match = null;
            foreach (string n in names)
            {
                if (n.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase) ||
                    n.Equals(fileName, StringComparison.OrdinalIgnoreCase) ||
                    n.EndsWith(fileName, StringComparison.OrdinalIgnoreCase))
                {
                    if (n.IndexOf("v120", StringComparison.OrdinalIgnoreCase) >= 0 || match == null)
                    {
                        match = n;
                        if (n.IndexOf("v120", StringComparison.OrdinalIgnoreCase) >= 0) break;
                    }
                }
            }
            if (match == null) { Plugin.Log.LogError("Embedded resource not found: " + fileName); return null; }
            using (Stream s = asm.GetManifestResourceStream(match))
            {
                if (s == null) return null;
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Decodes the image at its native size into a sprite with a centered pivot and 100 pixels
        /// per unit. A missing file, an undecodable image or any exception returns null.
        /// </summary>
        internal static Sprite LoadIcon(string fileName, string spriteName)
        {
            try
            {
                byte[] data = ReadResource(fileName);
                if (data == null || data.Length == 0) return null;
                Texture2D t = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                if (!ImageConversion.LoadImage(t, data)) return null;
                t.name = spriteName;
                return Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), new Vector2(0.5f, 0.5f), 100f);
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Could not load icon " + fileName + ": " + e.Message);
                return null;
            }
        }
    }
}

/*
 * Lazily loads textures from embedded PNG resources and builds materials by copying a prefab's
 * material, then either swapping in one of those textures or applying a colour tint. Each property
 * caches its result in a static field on first access. The material properties get their textures
 * through the texture properties, so a texture decoded successfully is reused. A failed load or a
 * missing source material yields null, which isn't cached, so the next access tries again.
 */
using UnityEngine;

namespace MelleRia
{
    internal static class SerpentsHollowTexBank
    {
        private static Texture2D _breadAtlas, _jamAtlas, _meatChunk;
        private static Material _breadMat, _jamMat, _jamSpreadMat, _meatMat, _handleMat;

        /// <summary>
        /// Unity's overloaded null comparison also treats a destroyed texture as missing, so it
        /// gets reloaded.
        /// </summary>
        internal static Texture2D BreadAtlas { get { return _breadAtlas != null ? _breadAtlas : _breadAtlas = LoadTex("bread_atlas.png", "BreadAtlas"); } }
        internal static Texture2D JamAtlas   { get { return _jamAtlas   != null ? _jamAtlas   : _jamAtlas   = LoadTex("jam_atlas.png", "JamAtlas"); } }
        internal static Texture2D MeatChunk  { get { return _meatChunk  != null ? _meatChunk  : _meatChunk  = LoadTex("meat_chunk.png", "MeatChunk"); } }
        internal static Material BreadMaterial    { get { return _breadMat   != null ? _breadMat   : _breadMat   = WithTexture("Bread",             BreadAtlas, "SbbfBread"); } }
        internal static Material JamMaterial      { get { return _jamMat     != null ? _jamMat     : _jamMat     = WithTexture("QueensJam",        JamAtlas,   "SbbfJam"); } }
        /// <summary>
        /// Copies the bread prefab's material but puts the jam atlas on it, whereas JamMaterial
        /// copies the jam prefab's material.
        /// </summary>
        internal static Material JamSpreadMaterial { get { return _jamSpreadMat != null ? _jamSpreadMat : _jamSpreadMat = WithTexture("Bread",         JamAtlas,   "SbbfJamSpread"); } }
        internal static Material MeatMaterial     { get { return _meatMat    != null ? _meatMat    : _meatMat    = WithTexture("SerpentStew",      MeatChunk,  "SbbfMeat"); } }
        internal static Material LadleHandleMaterial { get { return _handleMat != null ? _handleMat : _handleMat = Tinted("FeastMountains", new Color(1.15f, 0.85f, 0.55f), "SbbfLadleHandle"); } }

        private static Texture2D LoadTex(string fileName, string name)
        {
            byte[] data = SerpentsHollowMeshBank.ReadResource(fileName);
            if (data == null || data.Length == 0) { Plugin.Log.LogError("Missing embedded texture " + fileName); return null; }
            // The 2x2 size is only initial; LoadImage resizes the texture to the decoded image.
            var tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
            tex.name = name;
            tex.wrapMode = TextureWrapMode.Clamp;
            tex.filterMode = FilterMode.Bilinear;
            if (!UnityEngine.ImageConversion.LoadImage(tex, data)) { Plugin.Log.LogError("Failed to decode " + fileName); return null; }
            // No mipmap update, and the CPU-side pixel copy stays readable.
            tex.Apply(false, false);
            Plugin.Log.LogInfo("Loaded texture " + name + " " + tex.width + "x" + tex.height);
            return tex;
        }

        // A copy of a source prefab's material with a new albedo texture.
        private static Material WithTexture(string sourcePrefab, Texture2D tex, string name)
        {
            var src = SerpentsHollowVisuals.MaterialFromPublic(sourcePrefab);
            if (src == null) { Plugin.Log.LogWarning("No source material " + sourcePrefab + " for " + name); return null; }
            var mat = new Material(src);
            mat.name = name;
            if (tex != null)
            {
                // Both the _MainTex and _BaseMap names are tried, so whichever the copied shader
                // exposes gets the texture.
                if (mat.HasProperty("_MainTex")) mat.SetTexture("_MainTex", tex);
                if (mat.HasProperty("_BaseMap")) mat.SetTexture("_BaseMap", tex);
            }
            return mat;
        }

        // A copy of a source prefab's material with a colour tint.
        private static Material Tinted(string sourcePrefab, Color tint, string name)
        {
            var src = SerpentsHollowVisuals.MaterialFromPublic(sourcePrefab);
            // Unlike WithTexture, a missing source returns null without logging.
            if (src == null) return null;
            var mat = new Material(src);
            mat.name = name;
            // Material.color writes _Color, hence the check.
            if (mat.HasProperty("_Color")) mat.color = tint;
            return mat;
        }
    }
}

/*
 * Lazily builds Unity meshes from binary files embedded in the assembly and caches each one in its
 * own static field. Each property passes its cache field by ref to Load, which calls LoadMesh only
 * while that field is null. LoadMesh gets the bytes from ReadResource, checks the PBFM header and
 * fills a Mesh from the arrays that follow. A failed load returns null and leaves the cache empty,
 * so the next access tries again and logs again.
 */
using System.IO;
using System.Reflection;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Loads baked PBFM meshes (Blender → Valheim import) straight from the DLL.
    /// No textures, no AssetBundles, no Blender at runtime.
    /// </summary>
    internal static class SerpentsHollowMeshBank
    {
        /// <summary>
        /// One cache field per property below; null means not yet loaded or the last load failed.
        /// </summary>
        private static Mesh _potBody, _potFloor, _ladleScoop, _ladleHandle;
        private static Mesh _stewFull, _stewHalf, _stewLow;
        private static Mesh _stewChunksFull, _stewChunksHalf, _stewChunksLow;
        private static Mesh _stewBowlFull, _stewBowlHalf, _stewBowlChunksFull, _stewBowlChunksHalf;
        private static Mesh _breadRoll, _breadBowl, _breadLid, _breadHalf;
        private static Mesh _jamJar, _jamSmear, _jamDish;
        private static Mesh _plainsBoardClean;

        /// <summary>
        /// The third argument only becomes Mesh.name; lookup is by the file name.
        /// </summary>
        internal static Mesh PotBody { get { return Load(ref _potBody, "pot_body.bin", "PotBody"); } }
        internal static Mesh PotFloor { get { return Load(ref _potFloor, "pot_floor.bin", "PotFloor"); } }
        internal static Mesh LadleScoop { get { return Load(ref _ladleScoop, "ladle_scoop.bin", "LadleScoop"); } }
        internal static Mesh LadleHandle { get { return Load(ref _ladleHandle, "ladle_handle.bin", "LadleHandle"); } }

        internal static Mesh StewFull { get { return Load(ref _stewFull, "stew_full.bin", "StewFull"); } }
        internal static Mesh StewHalf { get { return Load(ref _stewHalf, "stew_half.bin", "StewHalf"); } }
        internal static Mesh StewLow { get { return Load(ref _stewLow, "stew_low.bin", "StewLow"); } }
        internal static Mesh StewChunksFull { get { return Load(ref _stewChunksFull, "stew_chunks_full.bin", "StewChunksFull"); } }
        internal static Mesh StewChunksHalf { get { return Load(ref _stewChunksHalf, "stew_chunks_half.bin", "StewChunksHalf"); } }
        internal static Mesh StewChunksLow { get { return Load(ref _stewChunksLow, "stew_chunks_low.bin", "StewChunksLow"); } }
        internal static Mesh StewBowlFull { get { return Load(ref _stewBowlFull, "stew_bowl_full.bin", "StewBowlFull"); } }
        internal static Mesh StewBowlHalf { get { return Load(ref _stewBowlHalf, "stew_bowl_half.bin", "StewBowlHalf"); } }
        internal static Mesh StewBowlChunksFull { get { return Load(ref _stewBowlChunksFull, "stew_bowl_chunks_full.bin", "StewBowlChunksFull"); } }
        internal static Mesh StewBowlChunksHalf { get { return Load(ref _stewBowlChunksHalf, "stew_bowl_chunks_half.bin", "StewBowlChunksHalf"); } }

        internal static Mesh BreadRoll { get { return Load(ref _breadRoll, "bread_roll.bin", "BreadRoll"); } }
        internal static Mesh BreadBowl { get { return Load(ref _breadBowl, "bread_bowl.bin", "BreadBowl"); } }
        internal static Mesh BreadLid { get { return Load(ref _breadLid, "bread_lid.bin", "BreadLid"); } }
        internal static Mesh BreadHalf { get { return Load(ref _breadHalf, "bread_half.bin", "BreadHalf"); } }

        internal static Mesh JamJar { get { return Load(ref _jamJar, "jam_jar.bin", "JamJar"); } }
        internal static Mesh JamSmear { get { return Load(ref _jamSmear, "jam_smear.bin", "JamSmear"); } }
        internal static Mesh JamDish { get { return Load(ref _jamDish, "jam_dish.bin", "JamDish"); } }
        internal static Mesh PlainsBoardClean { get { return Load(ref _plainsBoardClean, "plains_board_clean.bin", "PlainsBoardClean"); } }

        /// <summary>
        /// Takes the cache by ref so one helper serves every property; a non-null cache is returned
        /// without touching the resources.
        /// </summary>
        internal static Mesh Load(ref Mesh cached, string fileName, string meshName)
        {
            if (cached != null) return cached;
            cached = LoadMesh(fileName, meshName);
            return cached;
        }

        private static Mesh LoadMesh(string fileName, string meshName)
        {
            byte[] data = ReadResource(fileName);
            if (data == null || data.Length < 12)
            {
                Plugin.Log.LogError("Missing baked mesh " + fileName);
                return null;
            }
            using (var ms = new MemoryStream(data))
            using (var br = new BinaryReader(ms))
            {
                // After the 4-character magic come an int32 version, an int32 vertex count vc and
                // an int32 index count ic. Then follow vc positions of three floats, vc UV pairs
                // of two floats and ic int32 triangle indices, all read in BinaryReader's
                // little-endian order. For vc = 3 and ic = 3 that is 16 header bytes + 36 + 24 +
                // 12 = 88 bytes.
                string magic = new string(br.ReadChars(4));
                if (magic != "PBFM")
                {
                    Plugin.Log.LogError("Bad mesh magic in " + fileName);
                    return null;
                }
                // Only version 1 is understood; any other value is rejected before the counts are
                // read.
                int version = br.ReadInt32();
                if (version != 1)
                {
                    Plugin.Log.LogError("Unsupported mesh version " + version + " in " + fileName);
                    return null;
                }
                int vc = br.ReadInt32();
                int ic = br.ReadInt32();
                var verts = new Vector3[vc];
                for (int i = 0; i < vc; i++) verts[i] = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
                var uvs = new Vector2[vc];
                for (int i = 0; i < vc; i++) uvs[i] = new Vector2(br.ReadSingle(), br.ReadSingle());
                var tris = new int[ic];
                for (int i = 0; i < ic; i++) tris[i] = br.ReadInt32();

                // Vertices are assigned before triangles because Unity checks the indices against
                // the current vertex count. Normals are recomputed since the file carries none.
                var m = new Mesh();
                m.name = meshName;
                m.vertices = verts;
                m.uv = uvs;
                m.triangles = tris;
                m.RecalculateNormals();
                m.RecalculateBounds();
                // ic / 3 gives the triangle count, e.g. 36 indices give 12 tris.
                Plugin.Log.LogInfo("Loaded baked mesh " + meshName + " (" + vc + " verts, " + (ic / 3) + " tris)");
                return m;
            }
        }

        /// <summary>
        /// Scans the manifest resource names, which for embedded files are dotted paths, and takes
        /// the first name that ends with fileName, ignoring case. Ties go to whichever name
        /// GetManifestResourceNames lists first.
        /// </summary>
        internal static byte[] ReadResource(string fileName)
        {
            Assembly asm = typeof(SerpentsHollowMeshBank).Assembly;
            string[] names = asm.GetManifestResourceNames();
            string match = null;
            foreach (var n in names)
            {
                if (n.EndsWith(fileName, System.StringComparison.OrdinalIgnoreCase)
                    || n.EndsWith("meshes." + fileName, System.StringComparison.OrdinalIgnoreCase)
                    || n.EndsWith("meshes.tex." + fileName, System.StringComparison.OrdinalIgnoreCase)) { match = n; break; }
            }
            if (match == null)
            {
                // On a miss every embedded resource name is logged so a misnamed file can be
                // spotted.
                Plugin.Log.LogError("Embedded resource not found: " + fileName + ". Have: " + string.Join(", ", names));
                return null;
            }
            using (Stream s = asm.GetManifestResourceStream(match))
            {
                // A null stream yields null without its own log line; LoadMesh then reports the
                // mesh as missing.
                if (s == null) return null;
                using (var ms = new MemoryStream())
                {
                    // Copies the whole stream into memory so LoadMesh can parse it through its own
                    // MemoryStream.
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }
    }
}

/*
 * Replaces a feast piece's stock visuals with meshes rebuilt from a stored layout, hooks them to
 * the Feast's fill levels, and mirrors the result onto the dropped item. Compose strips sparkle
 * and effect children, turns off LOD groups and stock renderers, then builds a root holding an
 * always-visible Vessel group and three food groups taken from the layout stages. These groups,
 * plus optional steam, become the feast's level list, and a box collider is sized from the layout.
 * ComposeItemDrop copies that composed root by mesh and material reference, so it needs Compose to
 * have run on the same piece first. Steam is recognised by names containing fx_foodsteam in the
 * piece or any parent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Builds feast visuals from stored layouts (multi-part static stages swapped by fill level).
    /// </summary>
    internal static class V120Composer
    {
        /// <summary>
        /// Returns quietly on a null piece or feast and logs an error when the layout bank has no
        /// entry for layoutId; in both cases nothing in the piece is changed.
        /// </summary>
        internal static void Compose(GameObject piece, Feast feast, string layoutId, bool enableSteam)
        {
            if (piece == null || feast == null) return;
            var layout = V120LayoutBank.Get(layoutId);
            if (layout == null)
            {
                Plugin.Log.LogError("No V120 layout for " + layoutId);
                return;
            }

            // StripVanilla destroys at once, so objects whose names contain fx_foodsteam_small are
            // gone before the exact-name lookups below run.
            StripVanilla(piece);
            DisableLod(piece);

            var steamObj = FindNamed(piece.transform, "fx_FoodSteam");
            var boardObj = FindNamed(piece.transform, "board");
            var fullObj = FindNamed(piece.transform, "full");
            var rootNew = FindNamed(piece.transform, "New");

            // Runs before the new root exists, so only stock renderers are disabled; moving it
            // after the build would hide the composed meshes too. Particle and steam renderers
            // stay on.
            HideOriginalFood(piece);

            // A child named New, when present, becomes the parent of the composed root and of the
            // steam object; otherwise the piece itself is.
            Transform composeParent = rootNew != null ? rootNew.transform : piece.transform;
            var root = new GameObject("TeldefenV120_" + layoutId).transform;
            root.SetParent(composeParent, false);

            Transform socket = boardObj != null ? boardObj.transform
                : fullObj != null ? fullObj.transform : null;
            // The socket's local pose is only meaningful in composeParent space, so it is copied
            // only when the socket is a direct child; any other case uses the fixed offset below.
            if (socket != null && socket.parent == composeParent)
            {
                root.localPosition = socket.localPosition;
                root.localRotation = socket.localRotation;
                root.localScale = Vector3.one;
            }
            else
            {
                root.localPosition = new Vector3(0f, -0.069f, 0f);
                root.localRotation = Quaternion.identity;
                root.localScale = Vector3.one;
            }

            if (boardObj != null)
            {
                foreach (var boardRenderer in boardObj.GetComponentsInChildren<Renderer>(true))
                {
                    if (boardRenderer != null && !(boardRenderer is ParticleSystemRenderer))
                        boardRenderer.enabled = false;
                }
            }

            // The Vessel group holds every Stage0 entry plus any Stage10 vessel missing from
            // Stage0; it is in no feast level, so it stays visible at any fill.
            var vessel = new GameObject("Vessel").transform;
            vessel.SetParent(root, false);
            PlaceList(vessel, layout.Stage0, vesselsOnly: false);
            PlaceMissingVessels(vessel, layout.Stage10, layout.Stage0);

            var food10 = new GameObject("Food_High");
            var food6 = new GameObject("Food_Mid");
            var food3 = new GameObject("Food_Low");
            foreach (var g in new[] { food10, food6, food3 })
            {
                g.transform.SetParent(root, false);
            }

            // The food groups take only the non-vessel entries of stages 10, 6 and 3, since the
            // vessels already sit under Vessel.
            PlaceList(food10.transform, layout.Stage10, vesselsOnly: false, skipVessels: true);
            PlaceList(food6.transform, layout.Stage6, vesselsOnly: false, skipVessels: true);
            PlaceList(food3.transform, layout.Stage3, vesselsOnly: false, skipVessels: true);

            // The first level pairs Food_High with threshold 0.7 and Food_Mid with the below-max
            // value 0.4; the second pairs Food_Low with 0.4 and 0.1. The Feast class picks which
            // object shows from these values.
            var levels = new List<Feast.FeastLevel>
            {
                new Feast.FeastLevel { m_onAboveEquals = food10, m_onBelow = food6, m_threshold = 0.7f, m_thresholdBelowMax = 0.4f },
                new Feast.FeastLevel { m_onBelow = food3, m_threshold = 0.4f, m_thresholdBelowMax = 0.1f },
            };

            if (enableSteam)
            {
                // The root is a child of composeParent, so its local position is in the same space
                // as the steam's; steam sits 0.22 units above it.
                Vector3 steamLocal = root.localPosition + new Vector3(0f, 0.22f, 0f);
                if (steamObj != null)
                {
                    // The steam keeps its world pose while being reparented, then its local pose
                    // is overwritten anyway; the rename keeps the exact name the lookups above
                    // search for.
                    steamObj.transform.SetParent(composeParent, true);
                    steamObj.transform.localPosition = steamLocal;
                    steamObj.transform.localRotation = Quaternion.identity;
                    steamObj.name = "fx_FoodSteam";
                    steamObj.SetActive(true);
                }
                else
                    steamObj = CloneFoodSteam(composeParent, steamLocal, "fx_FoodSteam");

                // CloneFoodSteam can return null when FeastPlains or its steam child is missing;
                // then no steam level is added.
                if (steamObj != null)
                {
                    levels.Add(new Feast.FeastLevel
                    {
                        m_onAboveEquals = steamObj,
                        m_threshold = 0.1f,
                        m_thresholdBelowMax = 0f,
                    });
                }
            }
            else if (steamObj != null)
                steamObj.SetActive(false);

            // The whole parts list is replaced, not appended to, and UpdateVisual applies it at
            // once for the current fill.
            feast.m_feastParts = levels;
            feast.UpdateVisual();
            EnsureCollider(piece, layout);
            Plugin.Log.LogInfo("Composed V120 visuals for " + layoutId);
        }

        /// <summary>
        /// A TeldefenV120Drop child marks the item as done, so repeat calls return early. The dish is
        /// copied from the piece's TeldefenV120_ root, so the piece must be composed first or the
        /// copy holds no meshes.
        /// </summary>
        internal static void ComposeItemDrop(GameObject material, GameObject piece, string layoutId)
        {
            if (material == null || piece == null) return;
            if (FindNamed(material.transform, "TeldefenV120Drop") != null) return;

            StripVanilla(material);
            DisableLod(material);

            // These states are captured before anything is touched so the item root and socket can
            // be put back afterwards.
            bool rootWasActive = material.activeSelf;
            var attach = material.transform.Find("attach");
            bool attachExistedBefore = attach != null;
            bool attachWasActive = attachExistedBefore && attach.gameObject.activeSelf;

            // Reference bounds used to fit the dropped dish.
            Bounds? anchorBounds = GrizzledPlatterVisuals.MeasureItemVisual("FeastPlains_Material");

            // Hide vanilla meshes already baked into the prefab, then turn off steam.
            HideDropMeshes(material);
            DisableDropSteam(material);

            // Some feasts do not have an attach socket; create a hidden one.
            // Without one, we render V120 under the item root instead of silently leaving
            // the vanilla model intact.
            if (attach == null)
            {
                var created = new GameObject("attach");
                created.transform.SetParent(material.transform, false);
                created.transform.localPosition = Vector3.zero;
                created.transform.localRotation = Quaternion.identity;
                created.transform.localScale = Vector3.one;
                created.SetActive(false);
                attach = created.transform;
            }

            // Only an active socket present at entry gets a single copy. Otherwise one copy goes
            // under the root and a second under the socket, which is switched off again if it was
            // off.
            if (attachExistedBefore && attachWasActive)
            {
                var visual = BuildDropVisual(attach, piece, "TeldefenV120Drop");
                GrizzledPlatterVisuals.FitDropVisual(visual.transform, attach, anchorBounds);
            }
            else
            {
                // Compose under the root so the dish renders even while the socket stays off.
                var visual = BuildDropVisual(material.transform, piece, "TeldefenV120Drop");
                GrizzledPlatterVisuals.FitDropVisual(visual.transform, material.transform, anchorBounds);
                if (attach != null)
                {
                    // The socket mirrors the body visual.
                    var attachVisual = BuildDropVisual(attach, piece, "TeldefenV120Drop");
                    GrizzledPlatterVisuals.FitDropVisual(attachVisual.transform, attach, anchorBounds);
                    if (!attachWasActive)
                        attach.gameObject.SetActive(false);
                }
            }

            // Puts the item root back to its active state at entry if any step above changed it.
            if (material.activeSelf != rootWasActive)
                material.SetActive(rootWasActive);
        }

        /// <summary>
        /// Adds vessels that appear only in the full stage. Names are compared with null treated as
        /// "", so for example Stage0 {bowl} and Stage10 vessels {bowl, plate} add only plate.
        /// Stage0 names count whether or not they are vessels.
        /// </summary>
        private static void PlaceMissingVessels(Transform parent, V120Inst[] stage10, V120Inst[] stage0)
        {
            var have = new HashSet<string>();
            if (stage0 != null)
                foreach (var v in stage0)
                    have.Add(v.Name ?? "");
            if (stage10 == null) return;
            foreach (var inst in stage10)
            {
                if (!inst.Vessel) continue;
                if (have.Contains(inst.Name ?? "")) continue;
                PlaceOne(parent, inst);
            }
        }

        /// <summary>
        /// With both flags false every entry is placed; skipVessels drops vessels, vesselsOnly
        /// keeps just vessels. A null list places nothing.
        /// </summary>
        private static void PlaceList(Transform parent, V120Inst[] list, bool vesselsOnly, bool skipVessels = false)
        {
            if (list == null) return;
            foreach (var inst in list)
            {
                if (vesselsOnly && !inst.Vessel) continue;
                if (skipVessels && inst.Vessel) continue;
                PlaceOne(parent, inst);
            }
        }

        /// <summary>
        /// Builds one child with a shared mesh and material from the layout bank, positioned by the
        /// entry's stored matrix.
        /// </summary>
        private static void PlaceOne(Transform parent, V120Inst inst)
        {
            var mesh = V120LayoutBank.MeshAt(inst.Mesh);
            var mat = V120LayoutBank.MaterialAt(inst.Tex, inst.Gloss);
            // Names containing chicken get a brightened copy of the stock chicken material; names
            // containing onion get the bank's material tinted directly, before the null check,
            // which WarmTint tolerates.
            if (!string.IsNullOrEmpty(inst.Name)
                && inst.Name.IndexOf("chicken", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                var lifted = LiftChickenMaterial(inst.Tex, inst.Gloss);
                if (lifted != null) mat = lifted;
            }
            else if (!string.IsNullOrEmpty(inst.Name)
                && inst.Name.IndexOf("onion", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                WarmTint(mat, new Color(1.28f, 0.80f, 0.36f, 1f), 0.08f);
            }
            if (mesh == null || mat == null) return;

            // Translation is column 3, scale is each axis column's length, and rotation comes from
            // the z and y columns. For example, column 0 = (2,0,0) gives x scale 2.
            var m = FromColumnMajor(inst.Matrix);
            var pos = m.GetColumn(3);
            var scl = new Vector3(
                m.GetColumn(0).magnitude,
                m.GetColumn(1).magnitude,
                m.GetColumn(2).magnitude);
            Vector3 zAxis = m.GetColumn(2);
            Vector3 yAxis = m.GetColumn(1);
            // A near-zero axis cannot feed LookRotation, so both fall back to forward and up,
            // giving no rotation.
            if (zAxis.sqrMagnitude < 1e-8f || yAxis.sqrMagnitude < 1e-8f)
            {
                zAxis = Vector3.forward;
                yAxis = Vector3.up;
            }
            var rot = Quaternion.LookRotation(zAxis, yAxis);

            var go = new GameObject(string.IsNullOrEmpty(inst.Name) ? "part" : inst.Name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            go.transform.localRotation = rot;
            go.transform.localScale = scl;
            var mf = go.AddComponent<MeshFilter>();
            var mr = go.AddComponent<MeshRenderer>();
            mf.sharedMesh = mesh;
            mr.sharedMaterial = mat;
        }

        /// <summary>
        /// Finds the first renderer with a material in the HoneyGlazedChicken prefab; any exception
        /// or miss falls back to the layout bank's material.
        /// </summary>
        private static Material LiftChickenMaterial(int texIndex, float gloss)
        {
            // Clone the vanilla honey glazed chicken material and raise its brightness,
            // falling back to the stored layout material.
            Material srcMat = null;
            try
            {
                var vanilla = FeastHelpers.FindPrefab("HoneyGlazedChicken");
                if (vanilla != null)
                {
                    foreach (var r in vanilla.GetComponentsInChildren<Renderer>(true))
                    {
                        if (r != null && r.sharedMaterial != null)
                        {
                            srcMat = r.sharedMaterial;
                            break;
                        }
                    }
                }
            }
            catch { }
            if (srcMat == null)
                return V120LayoutBank.MaterialAt(texIndex, gloss);

            // Copying the material keeps the prefab's own material unchanged by the edits below.
            var mat = new Material(srcMat);
            mat.name = "V120_chicken_lifted";
            try
            {
                Texture tex = null;
                if (mat.HasProperty("_MainTex"))
                    tex = mat.GetTexture("_MainTex");
                if (tex == null && mat.HasProperty("_BaseMap"))
                    tex = mat.GetTexture("_BaseMap");
                if (tex != null)
                {
                    // The texture is swapped for the bank's WithMips result under whichever of the
                    // two property names the shader has.
                    var rw = V120LayoutBank.WithMips(tex, "V120_chicken_vanilla");
                    if (rw != null)
                    {
                        if (mat.HasProperty("_MainTex")) mat.SetTexture("_MainTex", rw);
                        if (mat.HasProperty("_BaseMap")) mat.SetTexture("_BaseMap", rw);
                    }
                }
            }
            catch { }
            // Colour channels above 1 brighten the texture. Smoothness is the layout gloss scaled
            // by 0.35 and clamped, so gloss 0.8 gives 0.28.
            if (mat.HasProperty("_Color"))
                mat.SetColor("_Color", new Color(1.25f, 1.12f, 0.96f, 1f));
            if (mat.HasProperty("_Metallic"))
                mat.SetFloat("_Metallic", 0f);
            if (mat.HasProperty("_Glossiness"))
                mat.SetFloat("_Glossiness", Mathf.Clamp01(gloss * 0.35f));
            if (mat.HasProperty("_Smoothness"))
                mat.SetFloat("_Smoothness", Mathf.Clamp01(gloss * 0.35f));
            return mat;
        }

        private static void WarmTint(Material mat, Color tint, float metallic)
        {
            if (mat == null) return;
            if (mat.HasProperty("_Color")) mat.SetColor("_Color", tint);
            if (mat.HasProperty("_Metallic")) mat.SetFloat("_Metallic", metallic);
        }

        /// <summary>
        /// Reads 16 floats stored column by column: element col*4+row, so elements 12 to 14 are the
        /// translation.
        /// </summary>
        private static Matrix4x4 FromColumnMajor(float[] m)
        {
            var r = default(Matrix4x4);
            for (int col = 0; col < 4; col++)
                for (int row = 0; row < 4; row++)
                    r[row, col] = m[col * 4 + row];
            return r;
        }

        /// <summary>
        /// Reuses a direct child named collider, adding a BoxCollider if it lacks one, or creates
        /// that child. Its transform is reset so the layout's centre and size are in piece-local
        /// space.
        /// </summary>
        private static void EnsureCollider(GameObject piece, V120DishLayout layout)
        {
            var collider = piece.transform.Find("collider");
            BoxCollider box = collider != null ? collider.GetComponent<BoxCollider>() : null;
            if (box == null)
            {
                var cgo = collider != null ? collider.gameObject : new GameObject("collider");
                if (collider == null)
                    cgo.transform.SetParent(piece.transform, false);
                box = cgo.GetComponent<BoxCollider>() ?? cgo.AddComponent<BoxCollider>();
                collider = cgo.transform;
            }
            collider.gameObject.SetActive(true);
            collider.localPosition = Vector3.zero;
            collider.localRotation = Quaternion.identity;
            collider.localScale = Vector3.one;
            box.enabled = true;
            box.center = layout.ColliderCenter;
            box.size = layout.ColliderSize;
        }

        /// <summary>
        /// Matches lower-cased names, so case is ignored; sparkle must match exactly, the others
        /// anywhere in the name.
        /// </summary>
        private static void StripVanilla(GameObject go)
        {
            if (go == null) return;
            var toKill = new List<GameObject>();
            foreach (var t in go.GetComponentsInChildren<Transform>(true))
            {
                if (t == null || t == go.transform) continue;
                var n = t.name.ToLowerInvariant();
                if (n.Contains("fx_itemsparkles") || n.Contains("fx_foodsteam_small")
                    || n.Contains("equipoffset") || n.Contains("blast") || n == "sparkle")
                    toKill.Add(t.gameObject);
            }
            // Destroying a parent also destroys its listed children, which then compare equal to
            // null and are skipped.
            foreach (var o in toKill)
                if (o != null) UnityEngine.Object.DestroyImmediate(o);
        }

        /// <summary>
        /// Disables every non-particle renderer under the piece, inactive ones included, except
        /// those under a steam object.
        /// </summary>
        private static void HideOriginalFood(GameObject piece)
        {
            foreach (Renderer r in piece.GetComponentsInChildren<Renderer>(true))
            {
                if (r == null || r is ParticleSystemRenderer) continue;
                if (IsSteamObject(r.transform)) continue;
                r.enabled = false;
            }
        }

        private static void HideDropMeshes(GameObject material)
        {
            foreach (Renderer r in material.GetComponentsInChildren<Renderer>(true))
            {
                if (r == null || r is ParticleSystemRenderer) continue;
                if (IsSteamObject(r.transform)) continue;
                r.enabled = false;
            }
        }

        /// <summary>
        /// Deactivates the steam objects that HideDropMeshes left enabled, including their
        /// descendants, which match through their parent.
        /// </summary>
        private static void DisableDropSteam(GameObject go)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (t != null && IsSteamObject(t))
                    t.gameObject.SetActive(false);
            }
        }

        private static void DisableLod(GameObject go)
        {
            foreach (var lod in go.GetComponentsInChildren<LODGroup>(true))
            {
                if (lod != null) lod.enabled = false;
            }
        }

        /// <summary>
        /// Walks up to the scene root, so a child of fx_FoodSteam(Clone) or of fx_foodsteam_small
        /// also counts as steam.
        /// </summary>
        private static bool IsSteamObject(Transform t)
        {
            while (t != null)
            {
                if (t.name.ToLowerInvariant().Contains("fx_foodsteam")) return true;
                t = t.parent;
            }
            return false;
        }

        /// <summary>
        /// Checks the root itself, then a direct child, then every descendant, inactive ones
        /// included; the name match is exact and case-sensitive.
        /// </summary>
        internal static GameObject FindNamed(Transform root, string name)
        {
            if (root == null) return null;
            if (root.name == name) return root.gameObject;
            var direct = root.Find(name);
            if (direct != null) return direct.gameObject;
            foreach (var t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t != null && t.name == name) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Takes the first transform in the FeastPlains prefab whose name contains fx_foodsteam and
        /// instantiates that subtree under parent.
        /// </summary>
        private static GameObject CloneFoodSteam(Transform parent, Vector3 localPos, string name)
        {
            var fp = FeastHelpers.FindPrefab("FeastPlains");
            if (fp == null) return null;
            Transform src = null;
            foreach (var t in fp.GetComponentsInChildren<Transform>(true))
            {
                if (t != null && t.name.ToLowerInvariant().Contains("fx_foodsteam"))
                {
                    src = t;
                    break;
                }
            }
            if (src == null) return null;
            var go = UnityEngine.Object.Instantiate(src.gameObject);
            go.name = name;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPos;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Picks the first TeldefenV120_ object under the piece; with none, an empty named object
        /// is returned.
        /// </summary>
        private static GameObject BuildDropVisual(Transform parent, GameObject piece, string name)
        {
            var vis = new GameObject(name);
            vis.transform.SetParent(parent, false);
            vis.transform.localPosition = Vector3.zero;
            vis.transform.localRotation = Quaternion.identity;
            vis.transform.localScale = Vector3.one;

            GameObject srcRoot = null;
            foreach (var t in piece.GetComponentsInChildren<Transform>(true))
            {
                if (t != null && t.name.StartsWith("TeldefenV120_"))
                {
                    srcRoot = t.gameObject;
                    break;
                }
            }
            // worldRoot makes the copied root's pose relative to the piece transform, so it lands
            // inside vis where it sat inside the piece.
            if (srcRoot != null)
                CopyRendererTree(srcRoot.transform, vis.transform, piece.transform, srcRoot.name, worldRoot: true);

            // Show only the fullest food stage
            var fMid = FindNamed(vis.transform, "Food_Mid");
            if (fMid != null) fMid.SetActive(false);
            var fLow = FindNamed(vis.transform, "Food_Low");
            if (fLow != null) fLow.SetActive(false);

            return vis;
        }

        /// <summary>
        /// Copies only MeshFilter and MeshRenderer by reference to their shared mesh and materials.
        /// Children that are steam, carry a ParticleSystem, or hold no MeshRenderer in their
        /// subtree are skipped; below the top, local poses are copied as they are.
        /// </summary>
        private static void CopyRendererTree(Transform src, Transform destParent, Transform space, string name,
            bool worldRoot)
        {
            var go = new GameObject(name);
            go.transform.SetParent(destParent, false);
            if (worldRoot)
            {
                // Position, rotation and lossy scale are taken relative to space. For example, a
                // world scale of 0.5 under a space scale of 2 gives 0.25.
                go.transform.localPosition = space.InverseTransformPoint(src.position);
                go.transform.localRotation = Quaternion.Inverse(space.rotation) * src.rotation;
                var ws = src.lossyScale;
                var ps = space.lossyScale;
                go.transform.localScale = new Vector3(SafeDiv(ws.x, ps.x), SafeDiv(ws.y, ps.y), SafeDiv(ws.z, ps.z));
            }
            else
            {
                go.transform.localPosition = src.localPosition;
                go.transform.localRotation = src.localRotation;
                go.transform.localScale = src.localScale;
            }

            var smf = src.GetComponent<MeshFilter>();
            var mr = src.GetComponent<MeshRenderer>();
            if (smf != null && smf.sharedMesh != null && mr != null)
            {
                var dmf = go.AddComponent<MeshFilter>();
                dmf.sharedMesh = smf.sharedMesh;
                var dmr = go.AddComponent<MeshRenderer>();
                dmr.sharedMaterials = mr.sharedMaterials;
                dmr.enabled = true;
            }

            for (int i = 0; i < src.childCount; i++)
            {
                var c = src.GetChild(i);
                if (c == null || IsSteamObject(c)) continue;
                if (c.GetComponent<ParticleSystem>() != null) continue;
                if (c.GetComponentsInChildren<MeshRenderer>(true).Length == 0) continue;
                CopyRendererTree(c, go.transform, space, c.name, worldRoot: false);
            }
        }

        /// <summary>
        /// A divisor within 1e-5 of zero returns a unchanged; for example 0.5 over 0 yields 0.5.
        /// </summary>
        private static float SafeDiv(float a, float b)
        {
            return Mathf.Abs(b) < 1e-5f ? a : a / b;
        }
    }
}

/*
 * Builds the plated-food look of a feast piece and of its carried item out of meshes and materials
 * borrowed from other prefabs. Compose finds the piece's board, full, New and steam children,
 * hides the piece's other non-particle renderers, and under a new PulledBearPlatter root fills
 * three stage wrappers whose parts BuildServedDish places from layout arrays and drops onto one
 * deck height with SnapToDeck. It then hands those wrappers and the steam to the Feast component
 * as levels. Materials and prefab copies are kept in two static caches that later calls reuse.
 * ComposeItemDrop copies the piece's board and Food_High renderers into the item prefab and scales
 * them to a stock feast item's footprint, so the food only appears there once Compose has run on
 * that piece.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Holds no per-piece state; everything it remembers between calls sits in the two static
    /// dictionaries, keyed by prefab name.
    /// </summary>
    internal static class GrizzledPlatterVisuals
    {
        /// <summary>
        /// Lowercase substrings that MeasurePlatter looks for in lowercased renderer object names,
        /// and only when the piece has no board renderers. A match anywhere in the name counts, and
        /// the first hint that matches ends the search for that renderer.
        /// </summary>
        private static readonly string[] PlatterNameHints = new[]
        {
            "platter", "plate", "tray", "plateau", "dish", "board", "bowl", "wood", "wooden",
            "table", "pewter", "tin", "iron", "metal", "stand", "base"
        };

        /// <summary>
        /// Lowercase substrings checked against child names by ShouldSkipVisual while copying
        /// prefab trees and by StripItemDropPresentation. Because matching is by substring,
        /// "fx_foodsteam" also catches "fx_foodsteam_small" and any longer name that contains it.
        /// </summary>
        private static readonly string[] StripNameHints = new[]
        {
            "fx_itemsparkles", "fx_foodsteam_small", "fx_foodsteam",
            "equipoffset", "blast", "fern", "leaf", "flower", "sparkle"
        };

        // Warm roast tones; toward yellow/ochre, not neon red/blue
        private static readonly Color MeatWarmth = new Color(1.340f, 1.080f, 0.820f, 1f);
        /// <summary>
        /// Applied in place of MeatWarmth to meat parts whose layout entry sets Juicy. Channels
        /// above 1 brighten the texture under shaders that multiply the albedo by _Color.
        /// </summary>
        private static readonly Color MeatJuicy = new Color(1.460f, 1.200f, 0.940f, 1f);

        /// <summary>
        /// Used for every fibre shred, whatever its layout entry says.
        /// </summary>
        private static readonly Color ShredTint = new Color(1.160f, 0.880f, 0.620f, 1f);
        /// <summary>
        /// Used only for the halved turnips (vegetable kind 2).
        /// </summary>
        private static readonly Color TurnipRoast = new Color(1.050f, 0.820f, 0.550f, 1f);

        /// <summary>
        /// Height, in each stage wrapper's local space, that SnapToDeck moves the lowest bounds
        /// corner of each placed part to; every part adds its own Lift, and vegetables add a bed
        /// height instead.
        /// </summary>
        private const float BoardDeckLocalY = 0.082f;

        /// <summary>
        /// Keyed by prefab name; holds the shared material of that prefab's first MeshRenderer. The
        /// cached != null test uses Unity's null check, so a destroyed material is fetched again.
        /// Failed lookups are not stored, so they retry on every call.
        /// </summary>
        private static readonly Dictionary<string, Material> MaterialCache = new Dictionary<string, Material>();
        /// <summary>
        /// Keyed by prefab name; each value is an inactive, DontDestroyOnLoad copy of the prefab's
        /// mesh tree that ExtractVisual instantiates for each placement.
        /// </summary>
        private static readonly Dictionary<string, GameObject> VisualPrototypes = new Dictionary<string, GameObject>();

        /// <summary>
        /// Picks which layout set BuildServedDish reads and whether the herbs are added; only Full
        /// gets herbs.
        /// </summary>
        private enum Stage
        {
            Full,
            Half,
            Leftover
        }

        /// <summary>
        /// The feast argument must not be null: it is written to at the end with no check. The
        /// steps run in a fixed order: measure the platter, hide the piece's other food renderers,
        /// build the new food, position the steam, then give the levels to the feast and refresh
        /// it.
        /// </summary>
        internal static void Compose(GameObject piece, Feast feast)
        {
            if (piece == null)
            {
                return;
            }

            // FindNamed matches exact, case-sensitive names, includes inactive children and
            // returns the first hit in depth-first order.
            GameObject fxSteam = FindNamed(piece.transform, "fx_FoodSteam");
            GameObject board = FindNamed(piece.transform, "board");
            GameObject full = FindNamed(piece.transform, "full");
            GameObject newRoot = FindNamed(piece.transform, "New");
            // Makes the board and its renderers visible before the platter is measured and the
            // keep list is gathered.
            KeepBoardVisible(board);
            // Only the keep list is used here; the returned bounds are discarded. The list holds
            // the board's renderers or, without a board, the renderers MeasurePlatter judges to be
            // the platter.
            MeasurePlatter(piece, board, out List<Renderer> platterRenderers);

            // Adds the steam renderers to the keep list so HideOriginalFood leaves them on; the
            // Contains check stops duplicates.
            if (fxSteam != null)
            {
                foreach (Renderer rendererComponent in fxSteam.GetComponentsInChildren<Renderer>(true))
                {
                    if (!platterRenderers.Contains(rendererComponent))
                    {
                        platterRenderers.Add(rendererComponent);
                    }
                }
            }

            // The board's renderers are usually already in the list from MeasurePlatter; the
            // Contains check makes this pass add nothing twice.
            if (board != null)
            {
                foreach (Renderer rendererComponent in board.GetComponentsInChildren<Renderer>(true))
                {
                    if (!platterRenderers.Contains(rendererComponent))
                    {
                        platterRenderers.Add(rendererComponent);
                    }
                }
            }

            // Keep the live platter model hidden for all three states.
            HideOriginalFood(piece, platterRenderers);

            // Food is parented under the New child when there is one, otherwise under the piece
            // root, and that same parent later holds the steam.
            Transform parent = newRoot != null ? newRoot.transform : piece.transform;
            // Created after HideOriginalFood, so none of the new food renderers are switched off
            // by it.
            Transform foodRoot = new GameObject("PulledBearPlatter").transform;
            foodRoot.SetParent(parent, false);
            // Copying local values only makes sense when both transforms share a parent. So the
            // board's (or, failing that, full's) local pose is reused only in that case; otherwise
            // a fixed offset 0.069 below the parent origin is used.
            Transform alignmentSource = board != null ? board.transform : full != null ? full.transform : null;
            if (alignmentSource != null && alignmentSource.parent == parent)
            {
                foodRoot.localPosition = alignmentSource.localPosition;
                foodRoot.localRotation = alignmentSource.localRotation;
                // Scale is reset to one in both branches, so a scaled board does not resize the
                // food.
                foodRoot.localScale = Vector3.one;
            }
            else
            {
                foodRoot.localPosition = new Vector3(0f, -0.069f, 0f);
                foodRoot.localRotation = Quaternion.identity;
                foodRoot.localScale = Vector3.one;
            }
            // All layout offsets are taken relative to the food root's origin.
            Vector3 center = Vector3.zero;
            GameObject foodHigh = new GameObject("Food_High");
            GameObject foodMid = new GameObject("Food_Mid");
            GameObject foodLow = new GameObject("Food_Low");
            // All three wrappers share the same identity transform; they differ only in the parts
            // built into them.
            foreach (GameObject wrapper in new[] { foodHigh, foodMid, foodLow })
            {
                wrapper.transform.SetParent(foodRoot, false);
                wrapper.transform.localPosition = Vector3.zero;
                wrapper.transform.localRotation = Quaternion.identity;
                wrapper.transform.localScale = Vector3.one;
            }

            // Each call builds a full set of parts into its own wrapper, so the parts are created
            // three times at different amounts; the Full stage also gets the herbs.
            BuildServedDish(foodHigh.transform, piece, full, center, BoardDeckLocalY, Stage.Full);
            BuildServedDish(foodMid.transform, piece, full, center, BoardDeckLocalY, Stage.Half);
            BuildServedDish(foodLow.transform, piece, full, center, BoardDeckLocalY, Stage.Leftover);

            // An existing steam object is moved under the food's parent while keeping its world
            // pose, then set 0.302 above the food root: with the fallback root at y -0.069 that is
            // y 0.233.
            if (fxSteam != null)
            {
                fxSteam.transform.SetParent(parent, true);
                // Above the plated food
                fxSteam.transform.localPosition = foodRoot.localPosition + new Vector3(0f, 0.302f, 0f);
                fxSteam.transform.localRotation = Quaternion.identity;
            }
            else if (GrizzledPlatterConfig.EnableSteam.Value)
            {
                // With no steam on the piece, a copy from a stock feast prefab is used, but only
                // when steam is enabled; it may still be null if no source prefab has steam.
                Vector3 steamPos = foodRoot.localPosition + new Vector3(0f, 0.302f, 0f);
                fxSteam = CloneVanillaFoodSteam(parent, steamPos);
            }

            Plugin.Log.LogInfo(string.Format(
                "Platter align: New local={0} board local={1} (parent={2}) foodRoot local={3} deckY={4}",
                newRoot != null ? newRoot.transform.localPosition.ToString("F4") : "none",
                board != null ? board.transform.localPosition.ToString("F4") : "none",
                board != null && board.transform.parent != null ? board.transform.parent.name : "none",
                foodRoot.localPosition.ToString("F4"),
                BoardDeckLocalY));

            // Steam is switched off here when the config disables it, so an existing steam object
            // that was repositioned above still stays hidden.
            if (fxSteam != null)
            {
                fxSteam.SetActive(GrizzledPlatterConfig.EnableSteam.Value);
            }

            // Two levels are always given: the first names Food_High and Food_Mid with thresholds
            // 0.7 and 0.4, the second names Food_Low with 0.4 and 0.1.
            List<Feast.FeastLevel> levels = new List<Feast.FeastLevel>
            {
                new Feast.FeastLevel { m_onAboveEquals = foodHigh, m_onBelow = foodMid, m_threshold = 0.7f, m_thresholdBelowMax = 0.4f },
                new Feast.FeastLevel { m_onBelow = foodLow, m_threshold = 0.4f, m_thresholdBelowMax = 0.1f }
            };
            // The steam level (threshold 0.1, below-max 0) is added only when a steam object
            // exists and steam is enabled.
            if (fxSteam != null && GrizzledPlatterConfig.EnableSteam.Value)
            {
                levels.Add(new Feast.FeastLevel { m_onAboveEquals = fxSteam, m_threshold = 0.1f, m_thresholdBelowMax = 0f });
                Plugin.Log.LogInfo("Using vanilla feast steam at " + PathOf(fxSteam.transform));
            }
            else if (!GrizzledPlatterConfig.EnableSteam.Value)
            {
                Plugin.Log.LogInfo("Steam disabled by config.");
            }
            else
            {
                Plugin.Log.LogWarning("No fx_FoodSteam found; the platter will have no steam.");
            }
            // Replaces whatever parts list the feast had, then asks it to refresh so the new
            // wrappers take effect at once.
            feast.m_feastParts = levels;
            feast.UpdateVisual();
            // Called again after the feast refresh so the board ends up enabled no matter what the
            // refresh toggled.
            KeepBoardVisible(board);
        }

        /// <summary>
        /// Places parts in a fixed order (meat body, mats, strands, shreds, vegetables, then herbs
        /// for Full). Each part sits at center plus its layout x/z and is then lifted so its lowest
        /// point meets deckLocalY plus its own offset. Meat parts take the PulledBear prefab's
        /// material and carrot rounds the Carrot prefab's. A part whose mesh or material is missing
        /// is skipped, and the rest are still built.
        /// </summary>
        private static void BuildServedDish(Transform parent, GameObject piece, GameObject full, Vector3 center, float deckLocalY, Stage stage)
        {
            MatBit[] mats;
            MeatBit[] body;
            StrandBit[] strands;
            ShredBit[] shreds;
            VegBit[] veg;
            bool muchLeft;
            // Full, Half and Low supply the meat arrays and LayoutVeg the vegetables; only the
            // Full stage sets muchLeft.
            if (stage == Stage.Full)
            {
                mats = Full.Mats();
                body = Full.Body();
                strands = Full.Strands();
                shreds = Full.Shreds();
                veg = LayoutVeg.Full();
                muchLeft = true;
            }
            else if (stage == Stage.Half)
            {
                mats = Half.Mats();
                body = Half.Body();
                strands = Half.Strands();
                shreds = Half.Shreds();
                veg = LayoutVeg.Half();
                muchLeft = false;
            }
            else
            {
                mats = Low.Mats();
                body = Low.Body();
                strands = Low.Strands();
                shreds = Low.Shreds();
                veg = LayoutVeg.Low();
                muchLeft = false;
            }

            // Mat meshes
            Mesh[] matMeshes = new[] { MeshBank.StrandMatA, MeshBank.StrandMatB, MeshBank.StrandMatC };

            // The body clumps go in first, with a gloss of 0.58 whether juicy or not.
            foreach (MeatBit clumpBit in body)
            {
                Vector3 localPos = center + new Vector3(clumpBit.Xz.x, 0f, clumpBit.Xz.y);
                GameObject rawClump = PlaceRaw(MeshBank.PulledMeat,
                    "PulledBear", parent, localPos, clumpBit.Euler, clumpBit.Scale, deckLocalY + clumpBit.Lift, "MeatBody");
                if (rawClump != null)
                {
                    // Tint and gloss go through Renderer.material, which gives each renderer its
                    // own copy, so the material held in MaterialCache is left unchanged for later
                    // parts.
                    TintRenderers(rawClump, clumpBit.Juicy ? MeatJuicy : MeatWarmth);
                    GlossRenderers(rawClump, 0.58f);
                }
            }

            // Juicy mats get a gloss of 0.66 and the others 0.60.
            foreach (MatBit matBit in mats)
            {
                Vector3 localPos = center + new Vector3(matBit.Xz.x, 0f, matBit.Xz.y);
                GameObject mat = PlaceRaw(
                    matMeshes[Mathf.Clamp(matBit.Mesh, 0, matMeshes.Length - 1)],
                    "PulledBear",
                    parent, localPos, matBit.Euler, matBit.Scale, deckLocalY + matBit.Lift, "StrandMat");
                if (mat != null)
                {
                    TintRenderers(mat, matBit.Juicy ? MeatJuicy : MeatWarmth);
                    GlossRenderers(mat, matBit.Juicy ? 0.66f : 0.60f);
                }
            }

            // Strands take a single float scale applied evenly on all axes, and juicy strands are
            // glossier (0.78 against 0.68).
            Mesh[] strandClumps = new[] { MeshBank.StrandClumpA, MeshBank.StrandClumpB, MeshBank.StrandClumpC };
            foreach (StrandBit strandBit in strands)
            {
                Vector3 localPos = center + new Vector3(strandBit.Xz.x, 0f, strandBit.Xz.y);
                GameObject strand = PlaceRaw(strandClumps[Mathf.Clamp(strandBit.Mesh, 0, strandClumps.Length - 1)],
                    "PulledBear", parent, localPos, strandBit.Euler, Vector3.one * strandBit.Scale, deckLocalY + strandBit.Lift, "StrandClump");
                if (strand != null)
                {
                    TintRenderers(strand, strandBit.Juicy ? MeatJuicy : MeatWarmth);
                    GlossRenderers(strand, strandBit.Juicy ? 0.78f : 0.68f);
                }
            }

            // Shreds choose from two meshes and always use ShredTint with a gloss of 0.48.
            Mesh[] shredMeshes = new[] { MeshBank.FibreShredA, MeshBank.FibreShredB };
            foreach (ShredBit shredBit in shreds)
            {
                Vector3 localPos = center + new Vector3(shredBit.Xz.x, 0f, shredBit.Xz.y);
                GameObject shred = PlaceRaw(shredMeshes[Mathf.Clamp(shredBit.Mesh, 0, shredMeshes.Length - 1)],
                    "PulledBear", parent, localPos, shredBit.Euler, Vector3.one * shredBit.Scale, deckLocalY + shredBit.Lift, "FibreShred");
                if (shred != null)
                {
                    TintRenderers(shred, ShredTint);
                    GlossRenderers(shred, 0.48f);
                }
            }

            foreach (VegBit vegBit in veg)
            {
                // Vegetables sit on a mound rather than a per-part Lift. At the centre the bed is
                // 0.125, so the lift is 0.125 × 0.35 ≈ 0.044. At radius 0.3 the bed is about
                // 0.078, which gives about 0.027. Far out the bed tends to 0.05, which gives
                // 0.0175.
                float bedHeight = BedHeight(vegBit.Xz.x, vegBit.Xz.y);
                float vegLocalY = deckLocalY + Mathf.Max(0.012f, bedHeight * 0.35f);
                Vector3 localPos = center + new Vector3(vegBit.Xz.x, 0f, vegBit.Xz.y);
                // Kind 2 builds a full Turnip prefab copy, swaps its first mesh for the half mesh,
                // then snaps again because the new mesh has different bounds from the one Place
                // snapped.
                if (vegBit.Kind == 2)
                {
                    GameObject turnip = Place("Turnip", parent, localPos, vegBit.Euler,
                        Vector3.one * vegBit.Scale, vegLocalY);
                    if (turnip != null)
                    {
                        ReplaceMesh(turnip, MeshBank.TurnipHalf);
                        TintRenderers(turnip, TurnipRoast);
                        GlossRenderers(turnip, 0.32f);
                        SnapToDeck(turnip, vegLocalY);
                    }
                    continue;
                }

                // Kind 0 uses round A and any other non-turnip kind uses round B; carrot rounds
                // keep the Carrot material untinted and unglossed.
                Mesh roastedRound = vegBit.Kind == 0 ? MeshBank.CarrotRoundA : MeshBank.CarrotRoundB;
                PlaceRaw(roastedRound, "Carrot", parent, localPos, vegBit.Euler,
                    Vector3.one * vegBit.Scale, vegLocalY, "CarrotRound");
            }

            if (muchLeft)
            {
                AddBuffetHerbs(parent, piece, full);
            }
        }

        /// <summary>
        /// A radial Gaussian mound. r is the distance scaled by 0.3. The height is 0.05 plus
        /// 0.075·e^(−r²), so 0.125 at the centre and close to 0.05 beyond about 0.6 out.
        /// </summary>
        private static float BedHeight(float x, float z)
        {
            float r = Mathf.Sqrt(x * x + z * z) / 0.3f;
            return 0.05f + 0.075f * Mathf.Exp(-r * r);
        }

        /// <summary>
        /// Replaces each mesh under go with a copy that keeps only some triangles. It drops those
        /// whose centroid is below y 0.058, drops nearly flat ones (normal within about 32° of
        /// vertical, height span under 0.008) lying below 0.1, and keeps the rest only when the
        /// albedo at their UV centroid passes IsMeatOrCarrotColor.
        /// </summary>
        private static void StripToShreddedMeat(GameObject go)
        {
            foreach (MeshFilter meshFilter in go.GetComponentsInChildren<MeshFilter>(true))
            {
                if (meshFilter == null || meshFilter.sharedMesh == null)
                {
                    continue;
                }

                MeshRenderer rendererComponent = meshFilter.GetComponent<MeshRenderer>();
                Texture albedoSource = null;
                if (rendererComponent != null && rendererComponent.sharedMaterial != null)
                {
                    albedoSource = rendererComponent.sharedMaterial.mainTexture;
                }

                // Read once per mesh filter. When there is no texture, SampleAlbedo returns
                // magenta, which fails both colour tests, so every triangle past the height cuts
                // is dropped.
                Texture2D readable = MakeReadable(albedoSource);

                FilterTriangles(meshFilter, (a, b, c, ua, ub, uc) =>
                {
                    Vector3 centroidLocal = (a + b + c) / 3f;
                    if (centroidLocal.y < 0.058f) return false;

                    Vector3 normalLocal = Vector3.Cross(b - a, c - a);
                    // The y component of the unit normal; the 1e-8 keeps a zero-area triangle from
                    // dividing by zero.
                    float upness = normalLocal.y / (normalLocal.magnitude + 1e-8f);
                    float span = Mathf.Max(a.y, Mathf.Max(b.y, c.y)) - Mathf.Min(a.y, Mathf.Min(b.y, c.y));
                    if (Mathf.Abs(upness) > 0.85f && span < 0.008f && centroidLocal.y < 0.1f) return false;

                    Vector2 uvCentroid = (ua + ub + uc) / 3f;
                    Color sample = SampleAlbedo(readable, uvCentroid);

                    return IsMeatOrCarrotColor(sample);
                });
            }
        }

        // Keep red/orange meat + roasted-carrot colours; drop the grey unwrap paper.
        private static bool IsMeatOrCarrotColor(Color col)
        {
            // Worked cases: (0.8, 0.4, 0.2) has saturation 0.6 and luminance 0.47, passes the
            // paper tests and is meatish, so it is kept. Grey (0.5, 0.5, 0.5) has saturation 0 and
            // luminance 0.5, so it is rejected as paper.
            if (col.a < 0.2f) return false;
            float maxC = Mathf.Max(col.r, Mathf.Max(col.g, col.b));
            float minC = Mathf.Min(col.r, Mathf.Min(col.g, col.b));
            float sat = maxC - minC;
            float lum = (col.r + col.g + col.b) / 3f;
            // Desaturated + mid-bright = paper; inky band shadow is also dim/desat
            if (sat < 0.22f && lum > 0.28f) return false;
            if (lum > 0.68f) return false; // near-white paper / highlight
            bool meatish = col.r > 0.55f && col.g > 0.25f && col.g < 0.65f && col.b < 0.40f && col.r > col.g + 0.15f;
            // The carrot test accepts warm colours where red ≥ green ≥ blue − 0.05, with moderate
            // saturation and luminance under 0.65.
            bool carrotish = col.r > 0.25f && col.r >= col.g && col.g >= col.b - 0.05f && lum < 0.65f && sat > 0.12f;
            return meatish || carrotish;
        }

        // Keep the triangles whose centroid lies at local x >= -0.05
        private static void CutMeshInHalf(GameObject go)
        {
            foreach (MeshFilter meshFilter in go.GetComponentsInChildren<MeshFilter>(true))
            {
                if (meshFilter == null || meshFilter.sharedMesh == null)
                {
                    continue;
                }

                // The test uses the triangle centroid in each mesh's own local space, so the −0.05
                // margin keeps triangles that just cross the x = 0 plane.
                FilterTriangles(meshFilter, (a, b, c, ua, ub, uc) => ((a + b + c) / 3f).x >= -0.05f);
            }
        }

        /// <summary>
        /// Adds the BfHerbs mesh with full's material, placed at full's world pose, under the given
        /// wrapper. Since only the Full stage calls this, the herbs show only with Food_High.
        /// </summary>
        private static void AddBuffetHerbs(Transform parent, GameObject piece, GameObject full)
        {
            if (full == null)
            {
                full = FindNamed(piece.transform, "full");
            }

            if (full == null)
            {
                return;
            }

            MeshRenderer src = full.GetComponent<MeshRenderer>();
            if (src == null || src.sharedMaterial == null)
            {
                return;
            }

            Mesh mesh = MeshBank.BfHerbs;
            if (mesh == null)
            {
                return;
            }

            GameObject herbs = new GameObject("BuffetHerbs");
            herbs.transform.SetParent(parent, false);
            // World position and rotation are set after parenting so the herbs match full wherever
            // the wrapper sits.
            herbs.transform.position = full.transform.position;
            herbs.transform.rotation = full.transform.rotation;
            herbs.transform.localScale = Vector3.one;
            herbs.AddComponent<MeshFilter>().sharedMesh = mesh;
            herbs.AddComponent<MeshRenderer>().sharedMaterial = src.sharedMaterial;
        }

        // ua/ub/uc are the source UVs for this triangle's vertices, fed through unchanged
        private static void FilterTriangles(
            MeshFilter mf,
            Func<Vector3, Vector3, Vector3, Vector2, Vector2, Vector2, bool> keep)
        {
            // Works on an instantiated copy of the shared mesh, so other objects using the source
            // mesh keep every triangle.
            Mesh source = mf.sharedMesh;
            if (source == null)
            {
                return;
            }

            Vector3[] verts = source.vertices;
            Vector2[] srcUv = source.uv;
            // Missing or mismatched UVs are replaced by zeros, so the predicate still gets six
            // arguments but every UV is (0, 0).
            if (srcUv == null || srcUv.Length != verts.Length)
            {
                srcUv = new Vector2[verts.Length];
            }

            int[] tris = source.triangles;
            List<int> kept = new List<int>(tris.Length);

            // Walks whole triangles only; if the index count is not a multiple of three, the
            // trailing indices are ignored. An empty result leaves a mesh with no triangles.
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                int ia = tris[t];
                int ib = tris[t + 1];
                int ic = tris[t + 2];

                if (keep(verts[ia], verts[ib], verts[ic], srcUv[ia], srcUv[ib], srcUv[ic]))
                {
                    kept.Add(ia);
                    kept.Add(ib);
                    kept.Add(ic);
                }
            }

            Mesh mesh = UnityEngine.Object.Instantiate<Mesh>(source);
            mesh.name = source.name + "_filtered";
            mesh.triangles = kept.ToArray();
            mesh.RecalculateBounds();
            mf.sharedMesh = mesh;
        }

        /// <summary>
        /// Returns the texture itself when it is already a readable Texture2D. Otherwise it blits
        /// the texture into a temporary ARGB32 render target and reads that back into a new RGBA32
        /// Texture2D. The previously active render target is put back before returning.
        /// </summary>
        private static Texture2D MakeReadable(Texture tex)
        {
            if (tex == null)
            {
                return null;
            }

            if (tex is Texture2D tex2d && tex2d.isReadable)
            {
                return tex2d;
            }

            // The copy takes the source's full size with no mipmaps.
            int w = tex.width;
            int h = tex.height;

            RenderTexture rt = RenderTexture.GetTemporary(w, h, 0, RenderTextureFormat.ARGB32);
            Graphics.Blit(tex, rt);

            RenderTexture prev = RenderTexture.active;
            RenderTexture.active = rt;

            Texture2D readable = new Texture2D(w, h, TextureFormat.RGBA32, false);
            readable.ReadPixels(new Rect(0, 0, w, h), 0, 0);
            readable.Apply();

            RenderTexture.active = prev;
            RenderTexture.ReleaseTemporary(rt);

            return readable;
        }

        /// <summary>
        /// Samples with bilinear filtering at the given UV.
        /// </summary>
        private static Color SampleAlbedo(Texture2D tex, Vector2 uv)
        {
            if (tex == null)
            {
                return Color.magenta; // visible if the albedo can't be read
            }

            return tex.GetPixelBilinear(uv.x, uv.y);
        }

        /// <summary>
        /// Particle renderers are skipped so steam is never tinted.
        /// </summary>
        private static void TintRenderers(GameObject go, Color tint)
        {
            foreach (Renderer rendererComponent in go.GetComponentsInChildren<Renderer>(true))
            {
                if (rendererComponent == null || rendererComponent is ParticleSystemRenderer)
                {
                    continue;
                }

                // Renderer.material hands back this renderer's own material copy, making one the
                // first time it is read, so the cached shared material is not altered.
                Material material = rendererComponent.material;
                if (material != null)
                {
                    // Direct property writes so only these new clones are affected.
                    material.color = tint;
                    // When the shader has a _Color property it is also set explicitly, next to the
                    // main colour written just above.
                    if (material.HasProperty("_Color"))
                    {
                        material.SetColor("_Color", tint);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same smoothness to whichever of the three property names the shader has, so
        /// it works across shaders that name smoothness differently. Particle renderers are left
        /// alone.
        /// </summary>
        private static void GlossRenderers(GameObject go, float gloss)
        {
            if (go == null)
            {
                return;
            }

            foreach (Renderer rendererComponent in go.GetComponentsInChildren<Renderer>(true))
            {
                if (rendererComponent == null || rendererComponent is ParticleSystemRenderer)
                {
                    continue;
                }

                // Reading material again returns the per-renderer copy TintRenderers already made,
                // so tint and gloss end up on the same material.
                Material material = rendererComponent.material;
                if (material == null)
                {
                    continue;
                }

                if (material.HasProperty("_Glossiness"))
                {
                    material.SetFloat("_Glossiness", gloss);
                }

                if (material.HasProperty("_Smoothness"))
                {
                    material.SetFloat("_Smoothness", gloss);
                }

                if (material.HasProperty("_GlossMapScale"))
                {
                    material.SetFloat("_GlossMapScale", gloss);
                }
            }
        }

        /// <summary>
        /// Tries the stock feast prefabs in the listed order and copies the fx_FoodSteam of the
        /// first one that has it. Returns null when none do, and Compose then logs that there is no
        /// steam.
        /// </summary>
        private static GameObject CloneVanillaFoodSteam(Transform parent, Vector3 localPos)
        {
            string[] sourceNames = new[]
            {
                "FeastBlackforest", "FeastSwamps", "FeastMeadows", "FeastPlains",
                "FeastMistlands", "FeastMountains", "FeastOceans", "FeastAshlands", "FeastDeepNorth"
            };

            foreach (string sourceName in sourceNames)
            {
                GameObject sourcePrefab = GrizzledPlatterDish.FindPrefab(sourceName);
                if (sourcePrefab == null)
                {
                    continue;
                }

                GameObject source = FindNamed(sourcePrefab.transform, "fx_FoodSteam");
                if (source == null)
                {
                    continue;
                }

                // Instantiated under the given parent and then given an explicit local pose, so
                // the source's own placement does not carry over.
                GameObject clone = UnityEngine.Object.Instantiate(source, parent);
                clone.name = "fx_FoodSteam";
                clone.transform.localPosition = localPos;
                clone.transform.localRotation = Quaternion.identity;
                Plugin.Log.LogInfo("Cloned fx_FoodSteam from " + sourceName);
                return clone;
            }

            return null;
        }

        /// <summary>
        /// The board path returns the union of the world bounds of all renderers under the board,
        /// particles included. Without board renderers it scans every non-particle renderer of the
        /// piece. Those with a hint in their name become the platter; if none match, the renderer
        /// with the lowest bounds centre is used alone. With no renderers at all it returns a 0.4
        /// cube at the piece position.
        /// </summary>
        private static Bounds MeasurePlatter(GameObject piece, GameObject board, out List<Renderer> platterRenderers)
        {
            platterRenderers = new List<Renderer>();
            if (board != null)
            {
                platterRenderers.AddRange(board.GetComponentsInChildren<Renderer>(true));
                if (platterRenderers.Count > 0)
                {
                    Bounds knownBounds = platterRenderers[0].bounds;
                    for (int i = 1; i < platterRenderers.Count; i++)
                    {
                        knownBounds.Encapsulate(platterRenderers[i].bounds);
                    }

                    return knownBounds;
                }
            }

            Renderer[] renderers = piece.GetComponentsInChildren<Renderer>(true);
            // This 0.4 cube is only a starting value; it is replaced by the first renderer's
            // bounds as soon as one is found.
            Bounds bounds = new Bounds(piece.transform.position, Vector3.one * 0.4f);
            bool initialized = false;
            float lowestCenter = float.MaxValue;
            Renderer lowestRenderer = null;

            foreach (Renderer rendererComponent in renderers)
            {
                if (rendererComponent == null || rendererComponent is ParticleSystemRenderer)
                {
                    continue;
                }

                string lower = rendererComponent.gameObject.name.ToLowerInvariant();
                for (int i = 0; i < PlatterNameHints.Length; i++)
                {
                    if (lower.Contains(PlatterNameHints[i]))
                    {
                        platterRenderers.Add(rendererComponent);
                        break;
                    }
                }

                if (!initialized)
                {
                    bounds = rendererComponent.bounds;
                    initialized = true;
                }
                else
                {
                    bounds.Encapsulate(rendererComponent.bounds);
                }

                Vector3 center = rendererComponent.bounds.center;
                if (center.y < lowestCenter)
                {
                    lowestCenter = center.y;
                    lowestRenderer = rendererComponent;
                }
            }

            if (platterRenderers.Count == 0 && lowestRenderer != null)
            {
                platterRenderers.Add(lowestRenderer);
            }

            // The platter renderers' union wins over the all-renderer bounds whenever any platter
            // renderer was found.
            if (platterRenderers.Count > 0)
            {
                Bounds knownBounds = platterRenderers[0].bounds;
                for (int i = 1; i < platterRenderers.Count; i++)
                {
                    knownBounds.Encapsulate(platterRenderers[i].bounds);
                }

                return knownBounds;
            }

            return bounds;
        }

        /// <summary>
        /// Puts the deck 0.055 above the lowest point of the board's first active renderer, or
        /// above the platter bounds when there is no board renderer. The result is a world-space
        /// height.
        /// </summary>
        private static float EstimateDeckWorldY(GameObject board, Bounds platterBounds)
        {
            if (board != null)
            {
                Renderer boardRenderer = board.GetComponentInChildren<Renderer>();
                if (boardRenderer != null)
                {
                    return boardRenderer.bounds.min.y + 0.055f;
                }
            }

            return platterBounds.min.y + 0.055f;
        }

        /// <summary>
        /// Turns on the board object and the renderers under it, particles excluded. Inactive child
        /// objects stay inactive; only their renderer flags change.
        /// </summary>
        private static void KeepBoardVisible(GameObject board)
        {
            if (board == null)
            {
                return;
            }
            board.SetActive(true);
            foreach (Renderer r in board.GetComponentsInChildren<Renderer>(true))
            {
                if (r != null && !(r is ParticleSystemRenderer))
                {
                    r.enabled = true;
                }
            }
        }

        /// <summary>
        /// Renderers are disabled rather than destroyed, so the original objects and any other
        /// components on them remain. The keep list, anything under a steam-named object, and
        /// particle renderers are spared.
        /// </summary>
        private static void HideOriginalFood(GameObject piece, List<Renderer> keep)
        {
            HashSet<Renderer> keepSet = new HashSet<Renderer>(keep);
            foreach (Renderer rendererComponent in piece.GetComponentsInChildren<Renderer>(true))
            {
                if (rendererComponent == null || keepSet.Contains(rendererComponent))
                {
                    continue;
                }

                if (IsSteamObject(rendererComponent.transform))
                {
                    continue;
                }

                if (rendererComponent is ParticleSystemRenderer)
                {
                    continue;
                }

                rendererComponent.enabled = false;
            }
        }

        /// <summary>
        /// Checks t and all its ancestors, lowercased, for "fx_foodsteam" anywhere in the name; the
        /// equality test is already covered by Contains.
        /// </summary>
        private static bool IsSteamObject(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                string lower = t.name.ToLowerInvariant();
                if (lower.Contains("fx_foodsteam") || lower == "fx_foodsteam")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a throwaway copy of the prefab's visual tree, takes the first MeshRenderer's
        /// shared material (inactive ones included), and destroys the copy right away. The returned
        /// material is shared with the prefab, so callers change it only through Renderer.material
        /// copies.
        /// </summary>
        private static Material MaterialFrom(string prefabName)
        {
            if (MaterialCache.TryGetValue(prefabName, out Material cached) && cached != null)
            {
                return cached;
            }

            GameObject source = ExtractVisual(prefabName);
            if (source == null)
            {
                return null;
            }

            MeshRenderer renderer = source.GetComponentInChildren<MeshRenderer>(true);
            Material material = renderer != null ? renderer.sharedMaterial : null;
            UnityEngine.Object.DestroyImmediate(source);
            if (material != null)
            {
                MaterialCache[prefabName] = material;
            }

            return material;
        }

        /// <summary>
        /// Returns null and builds nothing when the mesh is null or the prefab gives no material.
        /// The y of localPos only sets where snapping starts, because SnapToDeck then shifts the
        /// holder so its lowest bounds corner sits at deckLocalY.
        /// </summary>
        private static GameObject PlaceRaw(Mesh mesh, string materialPrefab, Transform parent, Vector3 localPos, Vector3 euler, Vector3 scale, float deckLocalY, string name)
        {
            if (mesh == null)
            {
                return null;
            }

            Material material = MaterialFrom(materialPrefab);
            if (material == null)
            {
                Plugin.Log.LogWarning("No material from " + materialPrefab + " for " + name);
                return null;
            }

            GameObject holder = new GameObject(name);
            holder.transform.SetParent(parent, false);
            holder.transform.localPosition = localPos;
            holder.transform.localRotation = Quaternion.Euler(euler);
            holder.transform.localScale = scale;
            holder.AddComponent<MeshFilter>().sharedMesh = mesh;
            holder.AddComponent<MeshRenderer>().sharedMaterial = material;

            SnapToDeck(holder, deckLocalY);
            return holder;
        }

        /// <summary>
        /// Shorthand that turns a single scale into an even scale on all three axes.
        /// </summary>
        private static GameObject Place(string prefabName, Transform parent, Vector3 localPos, Vector3 euler, float scale, float deckLocalY)
        {
            return Place(prefabName, parent, localPos, euler, Vector3.one * scale, deckLocalY);
        }

        /// <summary>
        /// Any exception while copying the prefab is logged and turned into a null result, so one
        /// bad prefab does not stop the rest of the dish.
        /// </summary>
        private static GameObject Place(string prefabName, Transform parent, Vector3 localPos, Vector3 euler, Vector3 scale, float deckLocalY)
        {
            GameObject visual;
            try
            {
                visual = ExtractVisual(prefabName);
            }
            catch (Exception ex)
            {
                Plugin.Log.LogError("ExtractVisual(" + prefabName + ") failed: " + ex);
                return null;
            }

            if (visual == null)
            {
                return null;
            }

            // Renamed with a _visual suffix.
            visual.name = prefabName + "_visual";
            visual.transform.SetParent(parent, false);
            visual.transform.localPosition = localPos;
            visual.transform.localRotation = Quaternion.Euler(euler);
            visual.transform.localScale = scale;

            SnapToDeck(visual, deckLocalY);
            return visual;
        }

        /// <summary>
        /// Takes the eight corners of each enabled non-particle renderer's world bounds and turns
        /// them into the parent's local space. It then moves the object vertically by the
        /// difference between deckLocalY and the lowest corner. With deckLocalY 0.082 and lowest
        /// corner −0.010, the object rises 0.092. Shifts under 0.0001 are skipped.
        /// </summary>
        private static void SnapToDeck(GameObject go, float deckLocalY)
        {
            if (go == null || go.transform.parent == null)
            {
                return;
            }

            Transform space = go.transform.parent;
            float minLocalY = float.MaxValue;
            bool found = false;

            foreach (Renderer rendererComponent in go.GetComponentsInChildren<Renderer>(true))
            {
                if (rendererComponent == null || !rendererComponent.enabled || rendererComponent is ParticleSystemRenderer)
                {
                    continue;
                }

                Bounds bounds = rendererComponent.bounds;
                Vector3 center = bounds.center;
                Vector3 extents = bounds.extents;

                for (int i = 0; i < 8; i++)
                {
                    Vector3 world = new Vector3(
                        center.x + ((i & 1) == 0 ? -extents.x : extents.x),
                        center.y + ((i & 2) == 0 ? -extents.y : extents.y),
                        center.z + ((i & 4) == 0 ? -extents.z : extents.z));

                    float localY = space.InverseTransformPoint(world).y;
                    if (localY < minLocalY)
                    {
                        minLocalY = localY;
                    }

                    found = true;
                }
            }

            // Objects with no enabled renderers, or with no parent, are left where they are.
            if (!found)
            {
                return;
            }

            float delta = deckLocalY - minLocalY;
            if (Mathf.Abs(delta) > 0.0001f)
            {
                go.transform.localPosition += new Vector3(0f, delta, 0f);
            }
        }

        /// <summary>
        /// Returns the union of the world bounds of enabled non-particle renderers, or null when
        /// there are none.
        /// </summary>
        private static Bounds? RenderBounds(GameObject go)
        {
            Bounds? result = null;
            foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>(true))
            {
                if (renderer == null || !renderer.enabled || renderer is ParticleSystemRenderer)
                {
                    continue;
                }

                if (result == null)
                {
                    result = renderer.bounds;
                }
                else
                {
                    Bounds merged = result.Value;
                    merged.Encapsulate(renderer.bounds);
                    result = merged;
                }
            }

            return result;
        }

        /// <summary>
        /// The prototype for a name is built once: an inactive, DontDestroyOnLoad copy holding only
        /// meshes and materials. It is rebuilt if it has been destroyed. Each call returns a fresh
        /// active instance that the caller owns. A missing prefab is logged and nothing is cached,
        /// so it is looked up again next time.
        /// </summary>
        private static GameObject ExtractVisual(string prefabName)
        {
            if (!VisualPrototypes.TryGetValue(prefabName, out GameObject prototype) || prototype == null)
            {
                GameObject source = GrizzledPlatterDish.FindPrefab(prefabName);
                if (source == null)
                {
                    Plugin.Log.LogWarning("Missing visual prefab: " + prefabName);
                    return null;
                }

                prototype = new GameObject(prefabName + "_proto");
                // Deactivated before any children are added, so neither the prototype nor anything
                // copied into it renders.
                prototype.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(prototype);
                CopyVisualTree(source.transform, prototype.transform, true);
                VisualPrototypes[prefabName] = prototype;
            }

            GameObject go = UnityEngine.Object.Instantiate(prototype);
            go.name = prefabName;
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Skips any child whose lowercased name contains a strip hint or starts with "fx_".
        /// </summary>
        private static bool ShouldSkipVisual(string name)
        {
            string lower = name.ToLowerInvariant();
            foreach (string hint in StripNameHints)
            {
                if (lower == hint || lower.Contains(hint))
                {
                    return true;
                }
            }

            return lower.StartsWith("fx_");
        }

        /// <summary>
        /// The root keeps its fresh identity pose, so instances start at the origin of whatever
        /// they are parented to; every other node copies its source's local pose. Only a MeshFilter
        /// with a mesh plus a MeshRenderer is copied, by reference to the shared mesh and
        /// materials. The new renderer is enabled even if the source one was not.
        /// </summary>
        private static void CopyVisualTree(Transform src, Transform dst, bool isRoot)
        {
            if (!isRoot)
            {
                dst.localPosition = src.localPosition;
                dst.localRotation = src.localRotation;
                dst.localScale = src.localScale;
            }

            MeshFilter filter = src.GetComponent<MeshFilter>();
            MeshRenderer renderer = src.GetComponent<MeshRenderer>();
            if (filter != null && filter.sharedMesh != null && renderer != null)
            {
                MeshFilter newFilter = dst.gameObject.AddComponent<MeshFilter>();
                newFilter.sharedMesh = filter.sharedMesh;

                MeshRenderer newRenderer = dst.gameObject.AddComponent<MeshRenderer>();
                newRenderer.sharedMaterials = renderer.sharedMaterials;
            }

            for (int i = 0; i < src.childCount; i++)
            {
                Transform child = src.GetChild(i);
                // A skipped child drops its whole subtree.
                if (child == null || ShouldSkipVisual(child.name))
                {
                    continue;
                }

                GameObject childGo = new GameObject(child.name);
                childGo.transform.SetParent(dst, false);
                CopyVisualTree(child, childGo.transform, false);
            }
        }

        /// <summary>
        /// Destroys at once every component under go that would give it networking, physics, item
        /// or building behaviour, and any lights. The last loop matches four further component
        /// types by name alone.
        /// </summary>
        private static void StripGameplay(GameObject go)
        {
            foreach (ZNetView netView in go.GetComponentsInChildren<ZNetView>(true))
            {
                UnityEngine.Object.DestroyImmediate(netView);
            }

            foreach (ItemDrop itemDrop in go.GetComponentsInChildren<ItemDrop>(true))
            {
                UnityEngine.Object.DestroyImmediate(itemDrop);
            }

            foreach (Piece piece in go.GetComponentsInChildren<Piece>(true))
            {
                UnityEngine.Object.DestroyImmediate(piece);
            }

            foreach (Feast feast in go.GetComponentsInChildren<Feast>(true))
            {
                UnityEngine.Object.DestroyImmediate(feast);
            }

            foreach (WearNTear wearNTear in go.GetComponentsInChildren<WearNTear>(true))
            {
                UnityEngine.Object.DestroyImmediate(wearNTear);
            }

            foreach (Rigidbody rb in go.GetComponentsInChildren<Rigidbody>(true))
            {
                UnityEngine.Object.DestroyImmediate(rb);
            }

            foreach (Collider collider in go.GetComponentsInChildren<Collider>(true))
            {
                UnityEngine.Object.DestroyImmediate(collider);
            }

            foreach (FloatingTerrain floating in go.GetComponentsInChildren<FloatingTerrain>(true))
            {
                UnityEngine.Object.DestroyImmediate(floating);
            }

            foreach (Floating floating in go.GetComponentsInChildren<Floating>(true))
            {
                UnityEngine.Object.DestroyImmediate(floating);
            }

            foreach (Light light in go.GetComponentsInChildren<Light>(true))
            {
                UnityEngine.Object.DestroyImmediate(light);
            }

            foreach (Component component in go.GetComponentsInChildren<Component>(true))
            {
                if (component == null)
                {
                    continue;
                }

                switch (component.GetType().Name)
                {
                    case "ZSyncTransform":
                    case "ZSyncAnimation":
                    case "HoverText":
                    case "Pickable":
                        UnityEngine.Object.DestroyImmediate(component);
                        break;
                }
            }
        }

        /// <summary>
        /// Gathers the objects first and destroys them afterwards, so the hierarchy is not changed
        /// while it is being walked. The root itself is spared by the name check but not by the
        /// particle loops.
        /// </summary>
        private static void StripItemDropPresentation(GameObject go)
        {
            List<GameObject> remove = new List<GameObject>();
            foreach (Transform transform in go.GetComponentsInChildren<Transform>(true))
            {
                if (transform == null || transform.gameObject == go)
                {
                    continue;
                }

                string lower = transform.name.ToLowerInvariant();
                foreach (string hint in StripNameHints)
                {
                    if (lower == hint || lower.Contains(hint))
                    {
                        remove.Add(transform.gameObject);
                        break;
                    }
                }
            }

            foreach (ParticleSystem particle in go.GetComponentsInChildren<ParticleSystem>(true))
            {
                if (particle != null)
                {
                    remove.Add(particle.gameObject);
                }
            }

            foreach (ParticleSystemRenderer particleRenderer in go.GetComponentsInChildren<ParticleSystemRenderer>(true))
            {
                if (particleRenderer != null)
                {
                    remove.Add(particleRenderer.gameObject);
                }
            }

            foreach (GameObject child in remove)
            {
                // The null check uses Unity's destroyed-object test, so an object already removed
                // with a parent earlier in the list is passed over.
                if (child != null)
                {
                    UnityEngine.Object.DestroyImmediate(child);
                }
            }
        }

        /// <summary>
        /// Only the first MeshFilter found (depth-first, inactive included) gets the new mesh; any
        /// others keep theirs.
        /// </summary>
        private static void ReplaceMesh(GameObject go, Mesh mesh)
        {
            if (go == null || mesh == null)
            {
                return;
            }

            bool replaced = false;
            foreach (MeshFilter meshFilter in go.GetComponentsInChildren<MeshFilter>(true))
            {
                if (meshFilter == null)
                {
                    continue;
                }

                meshFilter.sharedMesh = mesh;
                replaced = true;
                break;
            }

            if (!replaced)
            {
                Plugin.Log.LogWarning("No MeshFilter found to replace on " + go.name);
            }
        }

        // ---- carried drop (thrown/held) ----

        internal static void ComposeItemDrop(GameObject material, GameObject piece)
        {
            // Fills the item prefab with a copy of the piece's board and Food_High renderers,
            // hides the item's own meshes and steam, and sizes the copy to a stock feast item. The
            // copy is built under the attach child if that child is active; otherwise under the
            // item root as well as under an attach child that stays inactive.
            if (material == null || piece == null)
            {
                return;
            }
            // A second call on the same item prefab does nothing, because the first call left a
            // GrizzledPlatterDrop child in it.
            if (FindNamed(material.transform, "GrizzledPlatterDrop") != null)
            {
                return;
            }

            // Remembered so the item's own active flag is put back at the end if anything below
            // changed it.
            bool wasActive = material.activeSelf;
            LogDropPrefab("before", material);

            // Transform.Find looks only at direct children here, so a deeper "attach" is not
            // found.
            Transform origAttach = material.transform.Find("attach");
            bool hadAttach = origAttach != null;
            bool attachWasActive = hadAttach && origAttach.gameObject.activeSelf;

            // target = a vanilla feast item's footprint, measured before we disable/reparent anything
            Bounds? target = MeasureItemVisual("FeastBlackforest_Material")
                          ?? MeasureItemVisual("FeastSwamps_Material");

            // Steam is silenced and the item's meshes hidden before the new visuals are added, so
            // the copies built below stay enabled.
            DisableDropSteam(material);
            HideDropMeshes(material);

            if (!hadAttach)
            {
                // A missing attach child is created inactive at the identity pose. That sends the
                // flow to the else branch, which builds visuals under both the item root and this
                // new child.
                GameObject makeAttach = new GameObject("attach");
                makeAttach.transform.SetParent(material.transform, false);
                makeAttach.transform.localPosition = Vector3.zero;
                makeAttach.transform.localRotation = Quaternion.identity;
                makeAttach.transform.localScale = Vector3.one;
                makeAttach.SetActive(false);
                origAttach = makeAttach.transform;
                Plugin.Log.LogInfo("Created inactive attach child on " + material.name);
            }

            // With an active attach, the visual lives only there and the item root gets none.
            if (hadAttach && attachWasActive)
            {
                Transform viz = BuildDropVisual(origAttach, piece, "GrizzledPlatterDrop").transform;
                FitDropVisual(viz, origAttach, target);
            }
            else
            {
                // render child of the material itself; attach stays off
                Transform viz = BuildDropVisual(material.transform, piece, "GrizzledPlatterDrop").transform;
                FitDropVisual(viz, material.transform, target);

                // Always true in this branch, because a missing attach was created above.
                if (origAttach != null)
                {
                    Transform attachViz = BuildDropVisual(origAttach, piece, "GrizzledPlatterDrop").transform;
                    FitDropVisual(attachViz, origAttach, target);
                    // Re-applies the inactive state, in case building the visual under it
                    // activated it.
                    if (!attachWasActive)
                    {
                        origAttach.gameObject.SetActive(false);
                    }
                }
            }

            if (material.activeSelf != wasActive)
            {
                material.SetActive(wasActive);
                Plugin.Log.LogWarning("Restored item prefab activeSelf=" + wasActive + " on " + material.name);
            }

            LogDropPrefab("after", material);
        }

        // world-size footprint of an item prefab: its own attach children (active only), else material-local meshes sans particles
        internal static Bounds? MeasureItemVisual(string prefabName)
        {
            // Returns null when the prefab is not found or has no counted meshes. The bounds are
            // in the local space of attach when it is active, otherwise in the prefab root's space
            // with the attach branch left out.
            GameObject src = GrizzledPlatterDish.FindPrefab(prefabName);
            if (src == null)
            {
                return null;
            }
            Transform attach = src.transform.Find("attach");
            if (attach != null && attach.gameObject.activeSelf)
            {
                return LocalMeshBounds(attach, attach);
            }
            return LocalMeshBounds(src.transform, src.transform, attach);
        }

        private static void LogDropPrefab(string label, GameObject go)
        {
            // Only components on the root object are checked here, while particle systems are
            // counted through the whole subtree.
            ZNetView nv = go.GetComponent<ZNetView>();
            ItemDrop idrop = go.GetComponent<ItemDrop>();
            Rigidbody rb = go.GetComponent<Rigidbody>();
            int particles = go.GetComponentsInChildren<ParticleSystem>(true).Length;
            Plugin.Log.LogInfo(string.Format(
                "{0} drop prefab {1}: active={2} nview={3} itemDrop={4} rigidbody={5} particles={6} children={7}",
                label, go.name, go.activeSelf, nv != null, idrop != null, rb != null, particles, go.transform.childCount));
        }

        /// <summary>
        /// Copies the piece's "board" and "Food_High" subtrees under a new node with identity pose.
        /// Food_High exists only after Compose has built it, so on an uncomposed piece only the
        /// board is copied.
        /// </summary>
        private static GameObject BuildDropVisual(Transform parent, GameObject piece, string name)
        {
            GameObject viz = new GameObject(name);
            viz.transform.SetParent(parent, false);
            viz.transform.localPosition = Vector3.zero;
            viz.transform.localRotation = Quaternion.identity;
            viz.transform.localScale = Vector3.one;

            GameObject board = FindNamed(piece.transform, "board");
            GameObject foodHigh = FindNamed(piece.transform, "Food_High");
            if (board != null)
            {
                CopyRendererTree(board.transform, viz.transform, piece.transform, "board");
            }
            if (foodHigh != null)
            {
                CopyRendererTree(foodHigh.transform, viz.transform, piece.transform, "Food_High");
            }

            return viz;
        }

        // mesh + shared material per node; skips steam and empty holders; destination rotation = space identity
        private static void CopyRendererTree(Transform src, Transform destParent, Transform space, string name)
        {
            // On the first call, space is the piece root. Each recursive call passes the source
            // parent as space, so every child's pose is stored relative to its copied parent.
            GameObject node = new GameObject(name);
            node.transform.SetParent(destParent, false);
            node.transform.localPosition = space.InverseTransformPoint(src.position);
            node.transform.localRotation = Quaternion.Inverse(space.rotation) * src.rotation;
            Vector3 sLoss = src.lossyScale;
            Vector3 pLoss = space.lossyScale;
            // Scale is the ratio of world scales on each axis: a source with world scale 2 under a
            // space with world scale 0.5 gets a local scale of 4.
            node.transform.localScale = new Vector3(
                SafeDiv(sLoss.x, pLoss.x), SafeDiv(sLoss.y, pLoss.y), SafeDiv(sLoss.z, pLoss.z));

            MeshFilter mf = src.GetComponent<MeshFilter>();
            MeshRenderer mr = src.GetComponent<MeshRenderer>();
            // A disabled source renderer, such as food hidden by HideOriginalFood, still gets a
            // transform node but no mesh.
            if (mf != null && mf.sharedMesh != null && mr != null && mr.enabled)
            {
                MeshFilter nmf = node.AddComponent<MeshFilter>();
                nmf.sharedMesh = mf.sharedMesh;
                MeshRenderer nmr = node.AddComponent<MeshRenderer>();
                nmr.sharedMaterials = mr.sharedMaterials;
                nmr.enabled = true;
            }

            foreach (Transform child in src)
            {
                if (child == null || IsSteamObject(child))
                {
                    continue;
                }
                if (child.GetComponent<ParticleSystem>() != null)
                {
                    continue;
                }
                // Children with no MeshRenderer anywhere below them, disabled ones included, are
                // not copied.
                if (child.GetComponentsInChildren<MeshRenderer>(true).Length == 0)
                {
                    continue;
                }
                CopyRendererTree(child, node.transform, src, child.name);
            }
        }

        /// <summary>
        /// Divides unless the divisor is within 1e-6 of zero, in which case the numerator comes
        /// back unchanged: 3 / 0 gives 3.
        /// </summary>
        private static float SafeDiv(float a, float b)
        {
            return Mathf.Abs(b) >= 1e-6f ? a / b : a;
        }

        // scale visual to the target footprint (xz max extent), recentre so its bounds match, seat its bottom where the item was; pure scale so materials keep their density
        internal static void FitDropVisual(Transform visual, Transform space, Bounds? target)
        {
            // Both bounds are in space's local frame, and the visual is always a direct child of
            // space, so moving its local position moves its bounds by the same amount.
            if (visual == null)
            {
                return;
            }
            Bounds? built = LocalMeshBounds(visual, space);
            if (built == null)
            {
                Plugin.Log.LogWarning("Drop visual on " + space.name + " has no meshes.");
                return;
            }
            if (target == null || target.Value.size.sqrMagnitude < 1e-6f)
            {
                Plugin.Log.LogInfo("Drop visual on " + space.name + " left at piece scale; no original item bounds to match.");
                return;
            }

            Bounds tBounds = target.Value;
            Bounds bBounds = built.Value;
            // Compares the larger of the x and z sizes. With a target of 0.6 and a build of 1.2
            // the scale is 0.5. With a build of 0.5 the ratio is 1.2, which is over the 1.05 cap
            // and so is held at 1.
            float want = Mathf.Max(tBounds.size.x, tBounds.size.z);
            float cur = Mathf.Max(bBounds.size.x, bBounds.size.z);
            if (cur < 0.0001f)
            {
                return;
            }
            float scale = want / cur;
            if (scale > 1.05f)
            {
                Plugin.Log.LogInfo(string.Format(
                    "Capping drop scale {0:0.000} -> 1.00 (target xz {1:0.000}, built {2:0.000})", scale, want, cur));
                scale = 1f;
            }
            visual.localScale = visual.localScale * scale;

            Bounds? after = LocalMeshBounds(visual, space);
            if (after == null)
            {
                return;
            }
            // Centres the visual on the target in x and z, and lines up the bottoms in y instead
            // of the centres.
            Vector3 fix = tBounds.center - after.Value.center;
            fix.y = tBounds.min.y - after.Value.min.y;
            visual.localPosition += fix;
            Plugin.Log.LogInfo(string.Format(
                "Fitted drop visual under {0}: scale={1:0.000} size {2:0.000}->{3:0.000}",
                space.name, scale, cur, want));
        }

        // local-space AABB of MeshFilter+MeshRenderer pairs under root, seen from space; skips exclude branch, locally-inactive hosts, particles, steam
        private static Bounds? LocalMeshBounds(Transform root, Transform space, Transform exclude = null)
        {
            // The any flag keeps the space origin out of the result: the first corner starts the
            // bounds at zero size.
            bool any = false;
            Bounds acc = new Bounds(Vector3.zero, Vector3.zero);
            foreach (MeshFilter mf in root.GetComponentsInChildren<MeshFilter>(true))
            {
                if (mf == null || mf.sharedMesh == null)
                {
                    continue;
                }
                if (exclude != null && (mf.transform == exclude || mf.transform.IsChildOf(exclude)))
                {
                    continue;
                }
                // Activity is judged only from the mesh up to root, so an inactive root (an
                // inactive attach or prefab) can still be measured.
                if (!IsLocallyActiveUnder(mf.transform, root))
                {
                    continue;
                }
                MeshRenderer mr = mf.GetComponent<MeshRenderer>();
                // A MeshFilter without a MeshRenderer is still counted; only one whose renderer is
                // present and disabled is skipped.
                if (mr != null && !mr.enabled)
                {
                    continue;
                }
                if (IsSteamObject(mf.transform) || mf.GetComponent<ParticleSystemRenderer>() != null)
                {
                    continue;
                }

                // Uses the mesh's own local bounds corners carried through the mesh's transform
                // into space, so rotated meshes give a tighter box than their world-aligned bounds
                // would.
                Bounds lb = mf.sharedMesh.bounds;
                Vector3 c = lb.center;
                Vector3 e = lb.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = c + new Vector3(
                        (i & 1) == 0 ? -e.x : e.x,
                        (i & 2) == 0 ? -e.y : e.y,
                        (i & 4) == 0 ? -e.z : e.z);
                    Vector3 spaceLocal = space.InverseTransformPoint(mf.transform.TransformPoint(p));
                    if (!any)
                    {
                        acc = new Bounds(spaceLocal, Vector3.zero);
                        any = true;
                    }
                    else
                    {
                        acc.Encapsulate(spaceLocal);
                    }
                }
            }
            return any ? acc : (Bounds?)null;
        }

        /// <summary>
        /// Checks activeSelf from t up to but not including root; if t is not under root, the walk
        /// continues to the top of the hierarchy.
        /// </summary>
        private static bool IsLocallyActiveUnder(Transform t, Transform root)
        {
            while (t != null && t != root)
            {
                if (!t.gameObject.activeSelf)
                {
                    return false;
                }
                t = t.parent;
            }
            return true;
        }

        /// <summary>
        /// Disables every non-particle renderer in the item, the root's own included, without
        /// deactivating any object.
        /// </summary>
        private static void HideDropMeshes(GameObject material)
        {
            foreach (Renderer r in material.GetComponentsInChildren<Renderer>(true))
            {
                if (r != null && !(r is ParticleSystemRenderer))
                {
                    r.enabled = false;
                }
            }
        }

        /// <summary>
        /// Stops and clears each particle system, turns off its emission, and deactivates its
        /// object. The item root is never deactivated, and neither is any object with an ItemDrop
        /// or ZNetView. The named fx_FoodSteam object is then deactivated unless it is the root.
        /// </summary>
        private static void DisableDropSteam(GameObject material)
        {
            foreach (ParticleSystem particle in material.GetComponentsInChildren<ParticleSystem>(true))
            {
                if (particle == null)
                {
                    continue;
                }
                particle.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                ParticleSystem.EmissionModule emission = particle.emission;
                emission.enabled = false;
                // never deactivate the item root itself
                if (particle.gameObject == material)
                {
                    continue;
                }
                if (particle.GetComponent<ItemDrop>() != null || particle.GetComponent<ZNetView>() != null)
                {
                    continue;
                }
                particle.gameObject.SetActive(false);
            }

            GameObject steam = FindNamed(material.transform, "fx_FoodSteam");
            if (steam != null && steam != material)
            {
                steam.SetActive(false);
            }
        }

        /// <summary>
        /// The root is checked by itself first; the later scan also includes the root and inactive
        /// objects, and returns the first exact, case-sensitive match.
        /// </summary>
        private static GameObject FindNamed(Transform root, string name)
        {
            if (root == null)
            {
                return null;
            }
            if (root.name == name)
            {
                return root.gameObject;
            }

            foreach (Transform child in root.GetComponentsInChildren<Transform>(true))
            {
                if (child != null && child.name == name)
                {
                    return child.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a slash-separated path from the scene root down to t for log lines, e.g.
        /// "Piece/New/fx_FoodSteam".
        /// </summary>
        private static string PathOf(Transform t)
        {
            List<string> parts = new List<string>();
            Transform current = t;
            while (current != null)
            {
                parts.Add(current.name);
                current = current.parent;
            }

            parts.Reverse();
            return string.Join("/", parts.ToArray());
        }
    }
}

/*
 * Builds custom serving visuals for a cloned feast prefab and for its dropped item, using meshes,
 * poses and materials held in other classes. Compose hides the prefab's original food, keeps the
 * board with a clean mesh, and adds a root holding three stage objects plus a shared pot and jam
 * dishes. It then places steam above the pot and the filled bowl, and hands the stage objects and
 * steam to the feast component as its level list. ComposeItemDrop copies the board, shared pot and
 * Food_High of an already composed piece under the item prefab and fits the copy to a reference
 * item's size. Materials and extra visuals come from other prefabs through stripped prototypes
 * that are cached by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelleRia
{
    internal static class SerpentsHollowVisuals
    {
        /// <summary>
        /// Lowercased substrings that make ShouldSkipVisual drop a child, along with its whole
        /// subtree, when a prefab's visuals are copied; "Leaf (2)" lowercases to "leaf (2)" and is
        /// dropped.
        /// </summary>
        private static readonly string[] StripNameHints =
        {
            "fx_itemsparkles", "fx_foodsteam_small", "fx_foodsteam",
            "equipoffset", "blast", "fern", "leaf", "flower", "sparkle"
        };

        /// <summary>
        /// Copied materials keyed by source prefab name and filled by MaterialFrom. Only non-null
        /// results are stored, and an entry whose material has been destroyed is rebuilt on the
        /// next lookup.
        /// </summary>
        private static readonly Dictionary<string, Material> MaterialCache = new();
        /// <summary>
        /// Inactive prototypes of each prefab's mesh hierarchy, built once per name by
        /// ExtractVisual and kept across scene loads; callers receive instances of a prototype,
        /// never the prototype itself.
        /// </summary>
        private static readonly Dictionary<string, GameObject> VisualPrototypes = new();

        /// <summary>
        /// Takes a piece whose name passes IsOurPrefab; any other piece is logged and left
        /// untouched. Leftovers are hidden and the original children are looked up before any new
        /// object exists, so none of the added objects can be hidden or matched by these name
        /// searches.
        /// </summary>
        internal static void Compose(GameObject piece, Feast feast)
        {
            if (piece == null) return;
            if (!IsOurPrefab(piece))
            {
                Plugin.Log.LogError("Compose refused to touch " + piece.name + " (not a Serpent's Hollow prefab).");
                return;
            }
            // StripVanillaLeftovers deactivates "full" as well, but FindNamed also searches
            // inactive objects, so "full" can still serve as the fallback anchor below.
            StripVanillaLeftovers(piece);
            DisableLodGroups(piece);

            // Exact, case-sensitive lookups; when "New" exists it becomes the attach point for the
            // new food, otherwise the piece root does.
            GameObject steam = FindNamed(piece.transform, "fx_FoodSteam");
            GameObject board = FindNamed(piece.transform, "board");
            GameObject full = FindNamed(piece.transform, "full");
            GameObject newFood = FindNamed(piece.transform, "New");
            // The board is turned on and given its clean mesh before its renderers are collected,
            // so the swapped renderers are the ones protected from hiding.
            KeepBoardVisible(board);
            SwapBoardMesh(board);
            // Renderers in keep (the board's and any existing steam's) survive HideOriginalFood;
            // the Contains check stops a renderer from being listed twice.
            List<Renderer> keep = new();
            if (board != null) keep.AddRange(board.GetComponentsInChildren<Renderer>(true));
            if (steam != null)
            {
                foreach (Renderer r in steam.GetComponentsInChildren<Renderer>(true))
                {
                    if (!keep.Contains(r)) keep.Add(r);
                }
            }
            HideOriginalFood(piece, keep);

            Transform attach = newFood != null ? newFood.transform : piece.transform;
            Transform foodRoot = new GameObject("SerpentBreadBowl").transform;
            foodRoot.SetParent(attach, false);
            // Copies the board's local pose, or else the pose of "full", but only when that object
            // is a direct child of attach, because only then are its local values in attach space;
            // otherwise the root goes to attach's origin lowered by 0.069.
            Transform anchor = board != null ? board.transform : (full != null ? full.transform : null);
            if (anchor != null && anchor.parent == attach)
            {
                foodRoot.localPosition = anchor.localPosition;
                foodRoot.localRotation = anchor.localRotation;
                foodRoot.localScale = Vector3.one;
            }
            else
            {
                foodRoot.localPosition = new Vector3(0f, -0.069f, 0f);
                foodRoot.localRotation = Quaternion.identity;
                foodRoot.localScale = Vector3.one;
            }
            // All three stage objects share foodRoot's origin, so the pot matrix and the layout
            // poses mean the same thing in each; they differ only in what BuildServedDish puts
            // inside them.
            GameObject fHigh = new("Food_High");
            GameObject fMid = new("Food_Mid");
            GameObject fLow = new("Food_Low");
            foreach (GameObject go in new[] { fHigh, fMid, fLow })
            {
                go.transform.SetParent(foodRoot, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
            }

            // PotShared and DishJams are not part of any feast level, so the pot body, pot floor
            // and jam dishes stay visible at every stage. The stew and ladle, which change with
            // the stage, are placed per stage using potMat.
            Transform potShared = new GameObject("PotShared").transform;
            potShared.SetParent(foodRoot, false);
            Matrix4x4 potMat = PlacePotGroup(potShared, false, null);

            Transform jams = new GameObject("DishJams").transform;
            jams.SetParent(foodRoot, false);
            PlaceDishJams(jams);

            BuildServedDish(fHigh.transform, Stage.Full, potMat);
            BuildServedDish(fMid.transform, Stage.Half, potMat);
            BuildServedDish(fLow.transform, Stage.Leftover, potMat);

            Vector3 potCenter = potMat.GetColumn(3);
            // PotShared sits at foodRoot's origin, so the pot matrix is in foodRoot space; turning
            // it by foodRoot.localRotation and adding foodRoot.localPosition moves it into attach
            // space. With the fallback pose and a pot at (x, y, z), the steam sits at
            // (x, y - 0.069 + 0.5, z).
            Vector3 steamPos = foodRoot.localPosition + foodRoot.localRotation * potCenter;
            steamPos.y += 0.500f;
            // The bowl steam uses the layout position of FilledBowl rather than the placed bowl,
            // lifted by 0.331; with the fallback pose and FilledBowl.Pos at (x, y, z) it lands at
            // (x, y + 0.262, z).
            Vector3 bowlSteamPos = foodRoot.localPosition + foodRoot.localRotation * SerpentsHollowLayout.FilledBowl.Pos;
            bowlSteamPos.y += 0.331f;

            GameObject potSteam = null;
            if (steam != null)
            {
                // Reparenting with worldPositionStays keeps the steam's world scale, while its
                // position and rotation are then overwritten in attach space.
                steam.transform.SetParent(attach, true);
                steam.transform.localPosition = steamPos;
                steam.transform.localRotation = Quaternion.identity;
                steam.name = "fx_FoodSteam";
                potSteam = steam;
            }
            else if (SerpentsHollowConfig.EnableSteam.Value)
            {
                potSteam = CloneVanillaFoodSteam(attach, steamPos, "fx_FoodSteam");
            }

            GameObject bowlSteam = null;
            if (SerpentsHollowConfig.EnableSteam.Value)
            {
                // When pot steam exists, the bowl steam copies it, so both share one effect setup;
                // the other feast prefabs are searched again only when there is no pot steam.
                if (potSteam != null)
                {
                    bowlSteam = UnityEngine.Object.Instantiate(potSteam);
                    bowlSteam.name = "fx_FoodSteam_Bowl";
                    bowlSteam.transform.SetParent(attach, false);
                    bowlSteam.transform.localPosition = bowlSteamPos;
                    bowlSteam.transform.localRotation = Quaternion.identity;
                    bowlSteam.transform.localScale = Vector3.one;
                    Plugin.Log.LogInfo("Cloned fx_FoodSteam_Bowl from the working pot steam");
                }
                else
                {
                    bowlSteam = CloneVanillaFoodSteam(attach, bowlSteamPos, "fx_FoodSteam_Bowl");
                }
            }

            // With steam disabled, an existing steam object remains in the hierarchy but inactive,
            // and it is left out of the levels below.
            if (potSteam != null) potSteam.SetActive(SerpentsHollowConfig.EnableSteam.Value);
            if (bowlSteam != null) bowlSteam.SetActive(SerpentsHollowConfig.EnableSteam.Value);

            // The feast component uses these levels and compares against their thresholds.
            // Food_High is paired with Food_Mid at 0.7 and Food_Low comes in at 0.4. Bowl steam
            // uses the same 0.4, which lines up with Food_Low being the only stage without a
            // filled bowl, and pot steam uses 0.1.
            List<Feast.FeastLevel> levels = new()
            {
                new Feast.FeastLevel { m_onAboveEquals = fHigh, m_onBelow = fMid, m_threshold = 0.7f, m_thresholdBelowMax = 0.4f },
                new Feast.FeastLevel { m_onBelow = fLow, m_threshold = 0.4f, m_thresholdBelowMax = 0.1f }
            };
            if (potSteam != null && SerpentsHollowConfig.EnableSteam.Value)
                levels.Add(new Feast.FeastLevel { m_onAboveEquals = potSteam, m_threshold = 0.1f, m_thresholdBelowMax = 0.0f });
            if (bowlSteam != null && SerpentsHollowConfig.EnableSteam.Value)
                levels.Add(new Feast.FeastLevel { m_onAboveEquals = bowlSteam, m_threshold = 0.4f, m_thresholdBelowMax = 0.0f });

            // Replaces the previous parts list entirely, so the original food objects no longer
            // take part in level changes.
            feast.m_feastParts = levels;
            feast.UpdateVisual();
            // Applied again after UpdateVisual so the board stays active, keeps its renderers on
            // and keeps the clean mesh whatever the update toggled; on this pass SwapBoardMesh
            // normally finds nothing left to swap and logs nothing.
            KeepBoardVisible(board);
            SwapBoardMesh(board);

            Plugin.Log.LogInfo($"Bread-bowl platter align: New local={(newFood != null ? newFood.transform.localPosition.ToString("F4") : "none")} board local={(board != null ? board.transform.localPosition.ToString("F4") : "none")} foodRoot local={foodRoot.localPosition.ToString("F4")}");
        }

        /// <summary>
        /// Fills one stage object. Full places six rolls and six slices plus the filled bowl and
        /// ladle, Half places three of each with the bowl and ladle, and Leftover places one roll
        /// and one slice with neither. The empty bowl and the lid appear at every stage.
        /// </summary>
        private static void BuildServedDish(Transform parent, Stage stage, Matrix4x4 potMatrix)
        {
            Mesh stewMesh = stage switch
            {
                Stage.Full => SerpentsHollowMeshBank.StewFull,
                Stage.Half => SerpentsHollowMeshBank.StewHalf,
                _ => SerpentsHollowMeshBank.StewLow,
            };
            Mesh chunkMesh = stage switch
            {
                Stage.Full => SerpentsHollowMeshBank.StewChunksFull,
                Stage.Half => SerpentsHollowMeshBank.StewChunksHalf,
                _ => SerpentsHollowMeshBank.StewChunksLow,
            };
            // The pot stew and chunks use potMatrix, so they follow the pot body even after
            // SnapToDeck has moved it.
            PlaceAtMatrix(stewMesh, "SerpentStew", parent, potMatrix, "pot_stew");
            PlaceAtMatrix(chunkMesh, SerpentsHollowTexBank.MeatMaterial, parent, potMatrix, "pot_chunks");

            bool hasFilledBowl = stage != Stage.Leftover;
            bool hasLadle = stage != Stage.Leftover;

            SerpentsHollowLayout.Pose[] wholePoses;
            SerpentsHollowLayout.Pose[] slicePoses;
            if (stage == Stage.Full)
            {
                wholePoses = new[]
                {
                    SerpentsHollowLayout.WholeA, SerpentsHollowLayout.WholeB,
                    SerpentsHollowLayout.WholeC, SerpentsHollowLayout.WholeD,
                    SerpentsHollowLayout.WholeE, SerpentsHollowLayout.WholeF,
                };
                slicePoses = new[]
                {
                    SerpentsHollowLayout.Slice1, SerpentsHollowLayout.Slice2,
                    SerpentsHollowLayout.Slice3, SerpentsHollowLayout.Slice4,
                    SerpentsHollowLayout.Slice5, SerpentsHollowLayout.Slice6,
                };
            }
            else if (stage == Stage.Half)
            {
                wholePoses = new[]
                {
                    SerpentsHollowLayout.WholeA, SerpentsHollowLayout.WholeC, SerpentsHollowLayout.WholeD,
                };
                slicePoses = new[]
                {
                    SerpentsHollowLayout.Slice1, SerpentsHollowLayout.Slice2, SerpentsHollowLayout.Slice3,
                };
            }
            else
            {
                wholePoses = new[] { SerpentsHollowLayout.WholeA };
                slicePoses = new[] { SerpentsHollowLayout.Slice1 };
            }

            // Each stage gets its own settle instance. Its Place result can be null, which is
            // checked before any child is added to it.
            var settle = new SerpentsHollowSettle().Init();
            Material bm = SerpentsHollowTexBank.BreadMaterial;
            settle.Place(SerpentsHollowMeshBank.BreadBowl, bm, parent,
                SerpentsHollowLayout.EmptyBowl, "empty_bowl", "empty_bowl", false);
            if (hasFilledBowl)
            {
                GameObject filled = settle.Place(SerpentsHollowMeshBank.BreadBowl, bm, parent,
                    SerpentsHollowLayout.FilledBowl, "filled_bowl", "filled_bowl", false);
                // Only Full and Half reach here, because Leftover has no filled bowl.
                Mesh filledStew = stage == Stage.Full
                    ? SerpentsHollowMeshBank.StewBowlFull
                    : SerpentsHollowMeshBank.StewBowlHalf;
                Mesh filledChunks = stage == Stage.Full
                    ? SerpentsHollowMeshBank.StewBowlChunksFull
                    : SerpentsHollowMeshBank.StewBowlChunksHalf;
                // The stew and chunks become children of the placed bowl at a zero offset, so they
                // inherit whatever pose and scale the bowl ended up with.
                if (filled != null)
                {
                    PlaceAtTransform(filledStew, "SerpentStew", filled.transform,
                        Vector3.zero, Vector3.zero, Vector3.one, "bowl_stew", false);
                    PlaceAtTransform(filledChunks, SerpentsHollowTexBank.MeatMaterial,
                        filled.transform, Vector3.zero, Vector3.zero, Vector3.one, "bowl_chunks", false);
                }
            }
            settle.Place(SerpentsHollowMeshBank.BreadLid, bm, parent,
                SerpentsHollowLayout.Lid, "lid", "lid", true);

            // Rolls are placed in this fixed A, C, D, E, F, B order, keeping only the poses in the
            // stage's list; the stage list's own order is ignored, so Half places A, C, D.
            var bigPoses = new[]
            {
                SerpentsHollowLayout.WholeA, SerpentsHollowLayout.WholeC, SerpentsHollowLayout.WholeD,
                SerpentsHollowLayout.WholeE, SerpentsHollowLayout.WholeF, SerpentsHollowLayout.WholeB,
            };
            char[] bigTags = { 'A', 'C', 'D', 'E', 'F', 'B' };
            for (int i = 0; i < bigTags.Length; i++)
            {
                if (!ContainsPose(wholePoses, bigPoses[i]))
                {
                    continue;
                }
                settle.Place(SerpentsHollowMeshBank.BreadRoll, bm, parent,
                    bigPoses[i], "roll", SerpentsHollowSettle.WholeTag(bigTags[i]), true);
            }
            // Slices follow the same rule: Half, whose list holds 1, 2 and 3, places them in the
            // order 1, 3, 2. Each placed slice gets a jam smear child raised by SmearLift along
            // its local y.
            var smallPoses = new[]
            {
                SerpentsHollowLayout.Slice1, SerpentsHollowLayout.Slice3, SerpentsHollowLayout.Slice4,
                SerpentsHollowLayout.Slice2, SerpentsHollowLayout.Slice6, SerpentsHollowLayout.Slice5,
            };
            char[] smallTags = { '1', '3', '4', '2', '6', '5' };
            for (int i = 0; i < smallTags.Length; i++)
            {
                if (!ContainsPose(slicePoses, smallPoses[i]))
                {
                    continue;
                }
                GameObject sliceObj = settle.Place(SerpentsHollowMeshBank.BreadHalf, bm, parent,
                    smallPoses[i], "slice", SerpentsHollowSettle.SliceTag(smallTags[i]), true);
                if (sliceObj != null)
                {
                    PlaceAtTransform(SerpentsHollowMeshBank.JamSmear,
                        SerpentsHollowTexBank.JamSpreadMaterial, sliceObj.transform,
                        new Vector3(0f, SerpentsHollowLayout.SmearLift, 0f), Vector3.zero, Vector3.one, "smear", false);
                }
            }

            // Full and Half only; the ladle parts are placed through the pot matrix, like the pot
            // stew.
            if (hasLadle)
            {
                PlaceAtMatrix(SerpentsHollowMeshBank.LadleScoop, "FeastMountains", parent, potMatrix, "ladle_scoop");
                PlaceAtMatrix(SerpentsHollowMeshBank.LadleHandle, SerpentsHollowTexBank.LadleHandleMaterial, parent, potMatrix, "ladle_handle");
            }
        }

        /// <summary>
        /// Unity's Vector3 == is approximate, within a distance of about 1e-5, and scale is
        /// compared within 1e-6. Because both lists hold the same layout values, this amounts to
        /// matching identical poses. A null list matches nothing.
        /// </summary>
        private static bool ContainsPose(SerpentsHollowLayout.Pose[] list, SerpentsHollowLayout.Pose pose)
        {
            if (list == null) return false;
            foreach (SerpentsHollowLayout.Pose p in list)
            {
                if (p.Pos == pose.Pos && p.Euler == pose.Euler && Mathf.Abs(p.Scale - pose.Scale) < 0.000001f)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The pot body is snapped to the deck first and the matrix is read back from its
        /// transform, so the snap shift is built in and the floor, stew, ladle and steam placed
        /// from it all follow. If the body could not be placed, the unsnapped layout pose is used
        /// instead. Stew is added only when includeStew is set and a mesh is given; Compose passes
        /// false.
        /// </summary>
        private static Matrix4x4 PlacePotGroup(Transform parent, bool includeStew, Mesh stew)
        {
            GameObject pot = PlaceRaw(SerpentsHollowMeshBank.PotBody, "FeastMountains", parent,
                SerpentsHollowLayout.PotPos, SerpentsHollowLayout.PotEuler, SerpentsHollowLayout.PotScale, "pot_body", true);
            Matrix4x4 potMat;
            if (pot != null)
            {
                potMat = Matrix4x4.TRS(pot.transform.localPosition, pot.transform.localRotation, pot.transform.localScale);
            }
            else
            {
                potMat = Matrix4x4.TRS(SerpentsHollowLayout.PotPos, Quaternion.Euler(SerpentsHollowLayout.PotEuler), SerpentsHollowLayout.PotScale);
            }
            PlaceAtMatrix(SerpentsHollowMeshBank.PotFloor, "FeastMountains", parent, potMat, "pot_floor");
            if (includeStew && stew != null)
            {
                PlaceAtMatrix(stew, "SerpentStew", parent, potMat, "pot_stew");
            }
            return potMat;
        }

        /// <summary>
        /// Places three jam dishes named dish_jam_0 to dish_jam_2 at fixed layout poses, without
        /// snapping.
        /// </summary>
        private static void PlaceDishJams(Transform parent)
        {
            SerpentsHollowLayout.Pose[] poses =
            {
                SerpentsHollowLayout.DishA, SerpentsHollowLayout.DishB, SerpentsHollowLayout.DishC,
            };
            int i = 0;
            foreach (SerpentsHollowLayout.Pose p in poses)
            {
                PlaceRaw(SerpentsHollowMeshBank.JamDish, SerpentsHollowTexBank.JamSpreadMaterial,
                    parent, p, "dish_jam_" + i, false);
                i++;
            }
        }

        /// <summary>
        /// These overloads turn a prefab name into a cached material through MaterialFrom and a
        /// Pose into a uniform scale, and all of them end in the last overload.
        /// </summary>
        private static GameObject PlaceRaw(Mesh mesh, string materialPrefab, Transform parent,
            SerpentsHollowLayout.Pose pose, string name, bool snap) =>
            PlaceRaw(mesh, MaterialFrom(materialPrefab), parent, pose, name, snap);

        private static GameObject PlaceRaw(Mesh mesh, Material mat, Transform parent,
            SerpentsHollowLayout.Pose pose, string name, bool snap) =>
            PlaceRaw(mesh, mat, parent, pose.Pos, pose.Euler, Vector3.one * pose.Scale, name, snap);

        private static GameObject PlaceRaw(Mesh mesh, string materialPrefab, Transform parent,
            Vector3 localPos, Vector3 euler, Vector3 scale, string name, bool snap) =>
            PlaceRaw(mesh, MaterialFrom(materialPrefab), parent, localPos, euler, scale, name, snap);

        /// <summary>
        /// Returns null silently when the mesh is missing and with a warning when the material is
        /// missing. The new object carries only a filter and a renderer that share the given mesh
        /// and material. When snap is set, it is dropped onto DeckY in the parent's space after its
        /// pose is applied.
        /// </summary>
        private static GameObject PlaceRaw(Mesh mesh, Material mat, Transform parent,
            Vector3 localPos, Vector3 euler, Vector3 scale, string name, bool snap)
        {
            if (mesh == null) return null;
            if (mat == null)
            {
                Plugin.Log.LogWarning("No material for " + name);
                return null;
            }
            GameObject go = new(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPos;
            go.transform.localRotation = Quaternion.Euler(euler);
            go.transform.localScale = scale;
            MeshFilter mf = go.AddComponent<MeshFilter>();
            mf.sharedMesh = mesh;
            MeshRenderer mr = go.AddComponent<MeshRenderer>();
            mr.sharedMaterial = mat;
            if (snap)
            {
                SnapToDeck(go, SerpentsHollowLayout.DeckY);
            }
            return go;
        }

        /// <summary>
        /// Places an instance of a prefab's stripped visual rather than a single mesh; an exception
        /// from ExtractVisual is logged and turned into a null result.
        /// </summary>
        private static GameObject Place(string prefabName, Transform parent,
            SerpentsHollowLayout.Pose pose, string name, bool snap)
        {
            GameObject clone;
            try { clone = ExtractVisual(prefabName); }
            catch (Exception ex)
            {
                Plugin.Log.LogError($"ExtractVisual({prefabName}) failed: {ex}");
                return null;
            }
            if (clone == null) return null;
            clone.name = name;
            clone.transform.SetParent(parent, false);
            clone.transform.localPosition = pose.Pos;
            clone.transform.localRotation = Quaternion.Euler(pose.Euler);
            clone.transform.localScale = Vector3.one * pose.Scale;
            if (snap)
            {
                SnapToDeck(clone, SerpentsHollowLayout.DeckY);
            }
            return clone;
        }

        private static GameObject PlaceAtMatrix(Mesh mesh, string materialPrefab,
            Transform parent, Matrix4x4 local, string name) =>
            PlaceAtMatrix(mesh, MaterialFrom(materialPrefab), parent, local, name);

        /// <summary>
        /// Splits a TRS matrix apart. For TRS((1, 2, 3), identity, (2, 2, 2)) the columns have
        /// length 2, 2, 2 and the position is (1, 2, 3). LookRotation normalizes the forward and up
        /// columns, so scale does not leak into the rotation. The object is never snapped, because
        /// the matrix already carries the pot's snapped pose.
        /// </summary>
        private static GameObject PlaceAtMatrix(Mesh mesh, Material mat,
            Transform parent, Matrix4x4 local, string name)
        {
            Vector3 pos = local.GetColumn(3);
            Vector3 scale = new(local.GetColumn(0).magnitude, local.GetColumn(1).magnitude, local.GetColumn(2).magnitude);
            Quaternion rot = Quaternion.LookRotation(local.GetColumn(2), local.GetColumn(1));
            return PlaceRaw(mesh, mat, parent, pos, rot.eulerAngles, scale, name, false);
        }

        private static GameObject PlaceAtTransform(Mesh mesh, string materialPrefab,
            Transform parent, Vector3 localPos, Vector3 euler, Vector3 scale, string name, bool snap) =>
            PlaceRaw(mesh, materialPrefab, parent, localPos, euler, scale, name, snap);

        private static GameObject PlaceAtTransform(Mesh mesh, Material mat, Transform parent,
            Vector3 localPos, Vector3 euler, Vector3 scale, string name, bool snap) =>
            PlaceRaw(mesh, mat, parent, localPos, euler, scale, name, snap);

        /// <summary>
        /// Builds a material copy for this renderer alone before coloring it, so other renderers
        /// sharing the original are unaffected; it sets whichever of _Color and _TintColor the
        /// shader has.
        /// </summary>
        private static void TintRenderer(Transform t, Color color)
        {
            if (t == null) return;
            MeshRenderer mr = t.GetComponent<MeshRenderer>();
            if (mr == null) return;
            if (mr.sharedMaterial == null) return;
            Material inst = new(mr.sharedMaterial);
            if (inst.HasProperty("_Color"))
            {
                inst.color = color;
            }
            if (inst.HasProperty("_TintColor"))
            {
                inst.SetColor("_TintColor", color);
            }
            mr.material = inst;
        }

        /// <summary>
        /// Takes the world bounds of each enabled non-particle renderer, converts all eight corners
        /// into the parent's space, and shifts the object along the parent's y so the lowest corner
        /// sits at deckLocalY. A lowest corner at 0.12 with the deck at 0.05 moves localPosition.y
        /// by -0.07. If no such renderer exists, nothing moves. World bounds are axis-aligned, so a
        /// rotated mesh's box can reach below the mesh itself.
        /// </summary>
        private static void SnapToDeck(GameObject go, float deckLocalY)
        {
            if (go == null || go.transform.parent == null) return;
            Transform parent = go.transform.parent;
            float minY = float.MaxValue;
            bool found = false;
            foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
            {
                if (r == null || !r.enabled) continue;
                if (r is ParticleSystemRenderer) continue;
                Bounds b = r.bounds;
                Vector3 center = b.center;
                Vector3 ext = b.extents;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = center + new Vector3((i & 1) == 0 ? -ext.x : ext.x, (i & 2) == 0 ? -ext.y : ext.y, (i & 4) == 0 ? -ext.z : ext.z);
                    float localY = parent.InverseTransformPoint(corner).y;
                    if (localY < minY) { minY = localY; found = true; }
                }
            }
            if (found)
            {
                Vector3 p = go.transform.localPosition;
                p.y += deckLocalY - minY;
                go.transform.localPosition = p;
            }
        }

        /// <summary>
        /// Activates the board and enables its non-particle renderers, including those on inactive
        /// children.
        /// </summary>
        private static void KeepBoardVisible(GameObject board)
        {
            if (board == null) return;
            board.SetActive(true);
            foreach (Renderer r in board.GetComponentsInChildren<Renderer>(true))
            {
                if (r != null && !(r is ParticleSystemRenderer)) r.enabled = true;
            }
        }

        /// <summary>
        /// Replaces every non-null mesh in the board subtree with the clean mesh, and refuses only
        /// when neither the board's root nor the board passes the name check. Filters that already
        /// hold the clean mesh are skipped, so the logged count covers new swaps only.
        /// </summary>
        private static void SwapBoardMesh(GameObject board)
        {
            Mesh clean = SerpentsHollowMeshBank.PlainsBoardClean;
            if (board == null || clean == null) return;
            if (board.transform.root != null && !IsOurPrefab(board.transform.root.gameObject) && !IsOurPrefab(board))
            {
                Plugin.Log.LogError("SwapBoardMesh refused to touch " + board.transform.root.name);
                return;
            }
            int swapped = 0;
            foreach (MeshFilter mf in board.GetComponentsInChildren<MeshFilter>(true))
            {
                if (mf == null || mf.sharedMesh == null || mf.sharedMesh == clean) continue;
                mf.sharedMesh = clean;
                swapped++;
            }
            if (swapped > 0)
            {
                Plugin.Log.LogInfo("Swapped " + swapped + " board mesh(es) to the decoration-free FeastPlains picnic board.");
            }
        }

        /// <summary>
        /// Disables every renderer in the piece except the kept ones, anything under a steam
        /// object, and particle renderers; the objects themselves stay active.
        /// </summary>
        private static void HideOriginalFood(GameObject piece, List<Renderer> keep)
        {
            if (!IsOurPrefab(piece)) return;
            HashSet<Renderer> kept = new(keep);
            foreach (Renderer r in piece.GetComponentsInChildren<Renderer>(true))
            {
                if (r == null || kept.Contains(r)) continue;
                if (IsSteamObject(r.transform) || r is ParticleSystemRenderer) continue;
                r.enabled = false;
            }
        }

        /// <summary>
        /// Case-insensitive substring match, checked on the object and each ancestor, so
        /// "fx_FoodSteam_Bowl" and anything nested under a steam object both count.
        /// </summary>
        private static bool IsSteamObject(Transform t)
        {
            while (t != null)
            {
                string lower = t.name.ToLowerInvariant();
                if (lower.Contains("fx_foodsteam") || lower == "fx_foodsteam") return true;
                t = t.parent;
            }
            return false;
        }

        /// <summary>
        /// Lets other classes use the same cached materials.
        /// </summary>
        internal static Material MaterialFromPublic(string prefabName) => MaterialFrom(prefabName);

        /// <summary>
        /// Checks the cache first. Otherwise it instantiates the stripped visual, copies the first
        /// MeshRenderer's shared material (inactive children included) into a new material named
        /// "SbbfMat_" plus the prefab name, destroys the temporary clone at once and caches the
        /// copy. Failures return null and are not cached, so a missing prefab is searched for again
        /// on every call.
        /// </summary>
        private static Material MaterialFrom(string prefabName)
        {
            if (MaterialCache.TryGetValue(prefabName, out Material cached) && cached != null)
            {
                return cached;
            }
            GameObject clone = ExtractVisual(prefabName);
            if (clone == null)
            {
                return null;
            }
            MeshRenderer mr = clone.GetComponentInChildren<MeshRenderer>(true);
            Material shared = mr != null ? mr.sharedMaterial : null;
            UnityEngine.Object.DestroyImmediate(clone);
            if (shared == null) return null;
            Material inst = new(shared)
            {
                name = "SbbfMat_" + prefabName
            };
            MaterialCache[prefabName] = inst;
            return inst;
        }

        /// <summary>
        /// The prototype is created inactive and kept across loads, so it never renders. Its root
        /// gets no pose from the source, so callers set position, rotation and scale on the
        /// returned instance, which is activated before it is returned. A prototype that has been
        /// destroyed is rebuilt.
        /// </summary>
        private static GameObject ExtractVisual(string prefabName)
        {
            if (!VisualPrototypes.TryGetValue(prefabName, out GameObject proto) || proto == null)
            {
                GameObject source = FeastHelpers.FindPrefab(prefabName);
                if (source == null)
                {
                    Plugin.Log.LogWarning("Missing visual prefab: " + prefabName);
                    return null;
                }
                proto = new GameObject(prefabName + "_proto");
                proto.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(proto);
                CopyVisualTree(source.transform, proto.transform, true);
                VisualPrototypes[prefabName] = proto;
            }
            GameObject go = UnityEngine.Object.Instantiate(proto);
            go.name = prefabName;
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// Besides the hint substrings, any name starting with "fx_" is skipped.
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
        /// Copies only transforms and MeshFilter plus MeshRenderer pairs, so scripts, colliders and
        /// particle systems never reach the prototype; meshes and materials are shared, not
        /// duplicated. A renderer without a filter and mesh is dropped. The root's own pose is not
        /// copied.
        /// </summary>
        private static void CopyVisualTree(Transform src, Transform dst, bool isRoot)
        {
            if (!isRoot)
            {
                dst.localPosition = src.localPosition;
                dst.localRotation = src.localRotation;
                dst.localScale = src.localScale;
            }
            MeshFilter mf = src.GetComponent<MeshFilter>();
            MeshRenderer mr = src.GetComponent<MeshRenderer>();
            if (mf != null && mf.sharedMesh != null && mr != null)
            {
                MeshFilter dmf = dst.gameObject.AddComponent<MeshFilter>();
                dmf.sharedMesh = mf.sharedMesh;
                MeshRenderer dmr = dst.gameObject.AddComponent<MeshRenderer>();
                dmr.sharedMaterials = mr.sharedMaterials;
            }
            for (int i = 0; i < src.childCount; i++)
            {
                Transform c = src.GetChild(i);
                if (c == null) continue;
                if (ShouldSkipVisual(c.name)) continue;
                GameObject child = new(c.name);
                child.transform.SetParent(dst, false);
                CopyVisualTree(c, child.transform, false);
            }
        }

        /// <summary>
        /// Tries the feast prefabs in this order, skipping any that pass the name check, and
        /// returns a copy of the first fx_FoodSteam found, placed at localPos with identity
        /// rotation and unit scale; it returns null when none has one.
        /// </summary>
        private static GameObject CloneVanillaFoodSteam(Transform parent, Vector3 localPos, string name)
        {
            string[] foodNames =
            {
                "FeastSwamps", "FeastMountains", "FeastOceans", "FeastBlackforest",
                "FeastMeadows", "FeastPlains", "FeastMistlands", "FeastAshlands",
                "FeastDeepNorth"
            };
            foreach (string src in foodNames)
            {
                GameObject prefab = FeastHelpers.FindPrefab(src);
                if (prefab == null || IsOurPrefab(prefab)) continue;
                // Copy the steam from a temporary instance instead of the shared prefab.
                GameObject work = UnityEngine.Object.Instantiate(prefab);
                work.name = src + "_steamSrc";
                // The temporary instance is deactivated, and it is destroyed immediately once its
                // steam child has been copied; the copy is a separate object and survives.
                work.SetActive(false);
                GameObject steam = FindNamed(work.transform, "fx_FoodSteam");
                GameObject result = null;
                if (steam != null)
                {
                    result = UnityEngine.Object.Instantiate(steam);
                    result.name = name;
                    result.transform.SetParent(parent, false);
                    result.transform.localPosition = localPos;
                    result.transform.localRotation = Quaternion.identity;
                    result.transform.localScale = Vector3.one;
                }
                UnityEngine.Object.DestroyImmediate(work);
                if (result != null)
                {
                    Plugin.Log.LogInfo("Cloned " + name + " from a temporary copy of " + src);
                    return result;
                }
            }
            return null;
        }


        /// <summary>
        /// Both prefabs must pass the name check. The piece should already have been through
        /// Compose, because PotShared and Food_High, two of the three copied parts, only exist
        /// after it.
        /// </summary>
        internal static void ComposeItemDrop(GameObject material, GameObject piece)
        {
            if (material == null || piece == null) return;
            if (!IsOurPrefab(material) || !IsOurPrefab(piece))
            {
                Plugin.Log.LogError("ComposeItemDrop refused to touch " + material.name + " / " + piece.name + " (not our prefabs).");
                return;
            }
            // Guard against re-run.
            if (FindNamed(material.transform, "SerpentBreadBowlDrop") != null) return;
            StripVanillaLeftovers(material);
            DisableLodGroups(material);
            // The item's own activeSelf is recorded so it can be restored at the end if anything
            // below changed it.
            bool itemWasActive = material.activeSelf;
            LogDropPrefab("before", material);

            Transform originalAttach = material.transform.Find("attach");
            bool hadAttach = originalAttach != null;
            bool attachWasActive = hadAttach && originalAttach.gameObject.activeSelf;
            // Measured from a separate reference item prefab, so the target size does not depend
            // on the meshes hidden below.
            Bounds? itemTarget = MeasureItemVisual("FeastPlains_Material");

            // Silence the material's own steam and hide its meshes before
            // parenting the composed drop under it.
            DisableDropSteam(material);
            HideDropMeshes(material);
            // A missing attach child is created inactive at identity, which sends the code below
            // into the else branch, building visuals both on the root and under the new attach.
            if (!hadAttach)
            {
                GameObject attach = new GameObject("attach");
                attach.transform.SetParent(material.transform, false);
                attach.transform.localPosition = Vector3.zero;
                attach.transform.localRotation = Quaternion.identity;
                attach.transform.localScale = Vector3.one;
                attach.SetActive(false);
                originalAttach = attach.transform;
                Plugin.Log.LogInfo("Created inactive attach child on " + material.name);
            }
            // An active attach receives the only copy. Otherwise the root receives one and the
            // attach, whether inactive or just created, receives a second and is kept inactive.
            if (hadAttach && attachWasActive)
            {
                Transform visual = BuildDropVisual(originalAttach, piece, "SerpentBreadBowlDrop").transform;
                FitDropVisual(visual, originalAttach, itemTarget);
            }
            else
            {
                Transform visual = BuildDropVisual(material.transform, piece, "SerpentBreadBowlDrop").transform;
                FitDropVisual(visual, material.transform, itemTarget);
                if (originalAttach != null)
                {
                    Transform attachVisual = BuildDropVisual(originalAttach, piece, "SerpentBreadBowlDrop").transform;
                    FitDropVisual(attachVisual, originalAttach, itemTarget);
                    if (!attachWasActive) originalAttach.gameObject.SetActive(false);
                }
            }

            if (material.activeSelf != itemWasActive)
            {
                material.SetActive(itemWasActive);
                Plugin.Log.LogWarning("Restored item prefab activeSelf=" + itemWasActive + " on " + material.name);
            }
            LogDropPrefab("after", material);
        }

        /// <summary>
        /// Copies the board, PotShared and Food_High subtrees of the piece into a new child at
        /// identity; Food_Mid and Food_Low are not copied, and any missing part is skipped.
        /// </summary>
        private static GameObject BuildDropVisual(Transform parent, GameObject piece, string name)
        {
            GameObject drop = new GameObject(name);
            drop.transform.SetParent(parent, false);
            drop.transform.localPosition = Vector3.zero;
            drop.transform.localRotation = Quaternion.identity;
            drop.transform.localScale = Vector3.one;
            GameObject boardSrc = FindNamed(piece.transform, "board");
            GameObject potSrc = FindNamed(piece.transform, "PotShared");
            GameObject foodSrc = FindNamed(piece.transform, "Food_High");
            if (boardSrc != null) CopyRendererTree(boardSrc.transform, drop.transform, piece.transform, "board");
            if (potSrc != null) CopyRendererTree(potSrc.transform, drop.transform, piece.transform, "PotShared");
            if (foodSrc != null) CopyRendererTree(foodSrc.transform, drop.transform, piece.transform, "Food_High");
            return drop;
        }

        /// <summary>
        /// The top-level copy turns src's world pose into the frame of space, so the parts keep
        /// their arrangement relative to the piece root; deeper copies reuse local poses. Only
        /// enabled MeshRenderers that have a filter with a mesh are reproduced; a disabled one
        /// leaves an empty object. Children that are steam, hold a ParticleSystem or have no
        /// MeshRenderer anywhere below are skipped.
        /// </summary>
        private static void CopyRendererTree(Transform src, Transform destParent, Transform space, string name, bool worldRoot = true)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(destParent, false);
            if (worldRoot)
            {
                go.transform.localPosition = space.InverseTransformPoint(src.position);
                go.transform.localRotation = Quaternion.Inverse(space.rotation) * src.rotation;
                Vector3 s = src.lossyScale;
                Vector3 b = space.lossyScale;
                go.transform.localScale = new Vector3(SafeDiv(s.x, b.x), SafeDiv(s.y, b.y), SafeDiv(s.z, b.z));
            }
            else
            {
                go.transform.localPosition = src.localPosition;
                go.transform.localRotation = src.localRotation;
                go.transform.localScale = src.localScale;
            }
            MeshFilter mf = src.GetComponent<MeshFilter>();
            MeshRenderer mr = src.GetComponent<MeshRenderer>();
            if (mf != null && mf.sharedMesh != null && mr != null && mr.enabled)
            {
                go.AddComponent<MeshFilter>().sharedMesh = mf.sharedMesh;
                MeshRenderer dmr = go.AddComponent<MeshRenderer>();
                dmr.sharedMaterials = mr.sharedMaterials;
                dmr.enabled = true;
            }
            foreach (Transform child in src)
            {
                if (child == null) continue;
                if (IsSteamObject(child)) continue;
                if (child.GetComponent<ParticleSystem>() != null) continue;
                if (child.GetComponentsInChildren<MeshRenderer>(true).Length == 0) continue;
                CopyRendererTree(child, go.transform, space, child.name, false);
            }
        }

        /// <summary>
        /// SafeDiv(2, 0) gives 2 instead of infinity, while SafeDiv(2, 4) gives 0.5.
        /// </summary>
        private static float SafeDiv(float a, float b) => Mathf.Abs(b) < 0.000001f ? a : a / b;

        /// <summary>
        /// Scales uniformly so the horizontal width, the larger of x and z, matches the target,
        /// then moves the visual so centres align in x and z and bottoms align in y. A target of
        /// 0.5 and a source of 0.45 give a scale of 1.111, while a source of 0.3 gives 1.667, which
        /// is reset to 1 but still recentred. The visual is a child of space, so the correction
        /// applies directly to localPosition.
        /// </summary>
        private static void FitDropVisual(Transform visual, Transform space, Bounds? target)
        {
            if (visual == null) return;
            Bounds? src = LocalMeshBounds(visual, space);
            if (!src.HasValue)
            {
                Plugin.Log.LogWarning("Drop visual on " + space.name + " has no meshes.");
                return;
            }
            if (!target.HasValue || target.Value.size.sqrMagnitude < 0.000001f)
            {
                Plugin.Log.LogInfo("Drop visual on " + space.name + " left at piece scale; no original item bounds to match.");
                return;
            }
            Bounds targetBounds = target.Value;
            Bounds s = src.Value;
            float targetW = Mathf.Max(targetBounds.size.x, targetBounds.size.z);
            float sourceW = Mathf.Max(s.size.x, s.size.z);
            if (sourceW < 0.0001f) return;
            float scale = targetW / sourceW;
            // Only a wild outlier falls back to the piece scale.
            if (scale > 1.15f) scale = 1f;
            if (scale < 0.85f) scale = 1f;
            visual.localScale = visual.localScale * scale;
            Bounds? after = LocalMeshBounds(visual, space);
            if (!after.HasValue) return;
            Vector3 correction = targetBounds.center - after.Value.center;
            correction.y = targetBounds.min.y - after.Value.min.y;
            visual.localPosition += correction;
            Plugin.Log.LogInfo($"Fitted drop visual under {space.name}: scale={scale:0.000} size {sourceW:0.000}->{targetW:0.000}");
        }


        /// <summary>
        /// When the reference item's attach child is active, the bounds cover the attach subtree in
        /// attach space; otherwise they cover the whole prefab in root space with the attach
        /// subtree excluded. Returns null when the prefab or any measurable mesh is missing.
        /// </summary>
        private static Bounds? MeasureItemVisual(string prefabName)
        {
            GameObject src = FeastHelpers.FindPrefab(prefabName);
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

        /// <summary>
        /// A mesh counts when it is outside exclude, every object up to root is active, its
        /// renderer (if it has one) is enabled, and it is neither steam nor a particle renderer.
        /// Its local box corners are carried through its transform into space. The first corner
        /// seeds the bounds, so the origin is never included by accident. Returns null when no mesh
        /// counts.
        /// </summary>
        private static Bounds? LocalMeshBounds(Transform root, Transform space, Transform exclude = null)
        {
            bool found = false;
            Bounds result = new Bounds(Vector3.zero, Vector3.zero);
            foreach (MeshFilter mf in root.GetComponentsInChildren<MeshFilter>(true))
            {
                if (mf == null || mf.sharedMesh == null) continue;
                if (exclude != null && (mf.transform == exclude || mf.transform.IsChildOf(exclude))) continue;
                if (!IsLocallyActiveUnder(mf.transform, root)) continue;
                MeshRenderer renderer = mf.GetComponent<MeshRenderer>();
                if (renderer != null && !renderer.enabled) continue;
                if (IsSteamObject(mf.transform) || mf.GetComponent<ParticleSystemRenderer>() != null) continue;
                Bounds b = mf.sharedMesh.bounds;
                Vector3 c = b.center, ext = b.extents;
                // Transform clean mesh bounds into the target visual space.
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = c + new Vector3((i & 1) == 0 ? -ext.x : ext.x,
                        (i & 2) == 0 ? -ext.y : ext.y,
                        (i & 4) == 0 ? -ext.z : ext.z);
                    Vector3 world = mf.transform.TransformPoint(corner);
                    Vector3 local = space.InverseTransformPoint(world);
                    if (!found)
                    {
                        result = new Bounds(local, Vector3.zero);
                        found = true;
                    }
                    else
                    {
                        result.Encapsulate(local);
                    }
                }
            }
            if (!found) return null;
            return result;
        }

        /// <summary>
        /// Checks activeSelf from t up to but not including root, so the root's own inactive state
        /// does not exclude anything.
        /// </summary>
        private static bool IsLocallyActiveUnder(Transform t, Transform root)
        {
            while (t != null && t != root)
            {
                if (!t.gameObject.activeSelf) return false;
                t = t.parent;
            }
            return true;
        }

        /// <summary>
        /// Disables every non-particle renderer in the item; particle systems are handled by
        /// DisableDropSteam.
        /// </summary>
        private static void HideDropMeshes(GameObject material)
        {
            if (!IsOurPrefab(material)) return;
            foreach (Renderer r in material.GetComponentsInChildren<Renderer>(true))
            {
                if (r == null || r is ParticleSystemRenderer) continue;
                r.enabled = false;
            }
        }

        /// <summary>
        /// Stops and clears every particle system and turns off its emission. An object holding one
        /// is deactivated only when it is not the item root and carries neither ItemDrop nor
        /// ZNetView, since deactivating those objects would switch off the item itself.
        /// </summary>
        private static void DisableDropSteam(GameObject material)
        {
            if (!IsOurPrefab(material)) return;
            foreach (ParticleSystem ps in material.GetComponentsInChildren<ParticleSystem>(true))
            {
                if (ps == null) continue;
                ps.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
                var em = ps.emission;
                em.enabled = false;
                if (ps.gameObject != material && ps.GetComponent<ItemDrop>() == null && ps.GetComponent<ZNetView>() == null)
                {
                    ps.gameObject.SetActive(false);
                }
            }
            GameObject steam = FindNamed(material.transform, "fx_FoodSteam");
            if (steam != null && steam != material)
            {
                steam.SetActive(false);
            }
        }

        /// <summary>
        /// Logs the item's key components and counts so the states before and after composing can
        /// be compared.
        /// </summary>
        private static void LogDropPrefab(string label, GameObject go)
        {
            ZNetView nview = go.GetComponent<ZNetView>();
            ItemDrop drop = go.GetComponent<ItemDrop>();
            Rigidbody rb = go.GetComponent<Rigidbody>();
            int particles = go.GetComponentsInChildren<ParticleSystem>(true).Length;
            Plugin.Log.LogInfo($"{label} drop prefab {go.name}: active={go.activeSelf} nview={nview != null} itemDrop={drop != null} rigidbody={rb != null} particles={particles} children={go.transform.childCount}");
        }

        /// <summary>
        /// Ordinal, case-sensitive substring test, so names with suffixes such as "(Clone)" still
        /// pass; the entry points and the helpers that hide, strip or swap use it as a guard.
        /// </summary>
        private static bool IsOurPrefab(GameObject go)
        {
            if (go == null) return false;
            return go.name.IndexOf("FeastSerpentBreadBowl", StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Disabled groups no longer switch renderers by distance, so the enabled flags set in this
        /// class stay in force.
        /// </summary>
        private static void DisableLodGroups(GameObject go)
        {
            if (go == null || !IsOurPrefab(go)) return;
            foreach (LODGroup lod in go.GetComponentsInChildren<LODGroup>(true))
            {
                if (lod != null) lod.enabled = false;
            }
        }

        /// <summary>
        /// Hide the vanilla food and utensil leftovers of the cloned feast prefab.
        /// </summary>
        private static void StripVanillaLeftovers(GameObject go)
        {
            if (go == null || !IsOurPrefab(go)) return;
            // A name matches when it equals an entry ignoring case, or starts with the entry
            // followed by a space or "("; "Meat (3)" and "meat(Clone)" match "meat", but
            // "meatball" does not.
            string[] leftoverNames =
            {
                "full", "half", "empty", "pie", "korv", "meat",
                "Sphere", "Sphere (5)",
                "fork", "knife", "spoon", "gaffel", "cutlery", "utensil",
                "forke", "gabel"
            };
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
            {
                if (t == null || t == go.transform) continue;
                string tn = t.name;
                // The composed objects and steam are skipped by name only, so their children are
                // tested against the list on their own names.
                if (tn.IndexOf("SerpentBreadBowl", StringComparison.Ordinal) >= 0) continue;
                if (tn == "board" || tn == "PotShared" || tn == "Food_High" || tn == "Food_Mid" || tn == "Food_Low") continue;
                if (IsSteamObject(t)) continue; // keep fx_FoodSteam
                bool leftover = false;
                foreach (string n in leftoverNames)
                {
                    if (string.Equals(tn, n, StringComparison.OrdinalIgnoreCase) ||
                        tn.StartsWith(n + " ", StringComparison.OrdinalIgnoreCase) ||
                        tn.StartsWith(n + "(", StringComparison.OrdinalIgnoreCase))
                    {
                        leftover = true;
                        break;
                    }
                }
                if (!leftover) continue;
                // Renderers are disabled as well as the object being deactivated, so they stay
                // hidden even if the object is later reactivated.
                foreach (Renderer r in t.GetComponentsInChildren<Renderer>(true))
                {
                    if (r != null) r.enabled = false;
                }
                t.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Exact, case-sensitive match that includes inactive objects; the root is checked first,
        /// then its descendants in hierarchy order, and the first match wins.
        /// </summary>
        private static GameObject FindNamed(Transform root, string name)
        {
            if (root == null) return null;
            if (root.name == name) return root.gameObject;
            foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
            {
                if (t != null && t.name == name) return t.gameObject;
            }
            return null;
        }

        /// <summary>
        /// The three stages filled into Food_High, Food_Mid and Food_Low respectively.
        /// </summary>
        private enum Stage
        {
            Full,
            Half,
            Leftover
        }
    }
}

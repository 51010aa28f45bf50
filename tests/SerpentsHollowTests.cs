/*
 * Exercises the serpent bread bowl dish end to end: its registered item stats and recipe, the
 * composed piece hierarchy under New/SerpentBreadBowl, and the Feast stage wiring. It also follows
 * a placed copy as it is eaten down and checks the item drop's replacement model. Further tests
 * drive SerpentsHollowSettle directly to show that pieces rest on the board surface or on what
 * they were placed on. Others check that composing refuses foreign prefabs without changing them
 * and compare each stage's roll and slice positions with SerpentsHollowLayout.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Jotunn.Entities;
using MelleRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Pose = MelleRia.SerpentsHollowLayout.Pose;
using L = MelleRia.SerpentsHollowLayout;

namespace Feasts.Tests
{
    [Collection("Host")]
    public sealed class SerpentsHollowTests
    {
        [Fact]
        public void SerpentsHollowIsRegisteredComposedClaimedAndDropped()
        {
            CustomItem item = HostFixture.Item("FeastSerpentBreadBowl_Material");
            GameObject piece = HostFixture.Piece("FeastSerpentBreadBowl").PiecePrefab;
            var shared = item.ItemDrop.m_itemData.m_shared;
            // Order is food, stamina, eitr, regen, burn time, then weight.
            Assert.Equal(new[] { 45f, 45f, 0f, 3f, 3000f, 10f },
                new[] { shared.m_food, shared.m_foodStamina, shared.m_foodEitr, shared.m_foodRegen, shared.m_foodBurnTime, shared.m_weight });
            Assert.Equal((5, "$item_feastserpentbreadbowl", ItemDrop.ItemData.ItemType.Consumable, "SerpentsHollow_Icon"),
                (shared.m_maxStackSize, shared.m_name, shared.m_itemType, shared.m_icons[0].texture.name));
            Assert.Equal("SerpentStew:2,Bread:3,QueensJam:2", string.Join(",", item.Recipe.Requirements.Select(r => r.Item + ":" + r.Amount)));
            Assert.NotNull(item.ItemPrefab.transform.Find("model"));
            Assert.NotNull(piece.transform.Find("New").Find("full"));

            Transform root = piece.transform.Find("New").Find("SerpentBreadBowl");
            // Child order is asserted as well as presence.
            Assert.Equal(new[] { "Food_High", "Food_Mid", "Food_Low", "PotShared", "DishJams" }, root.Cast<Transform>().Select(t => t.name));
            Assert.Equal(3, root.Find("DishJams").GetComponentsInChildren<MeshRenderer>(true).Length);
            Assert.Contains(root.Find("PotShared").Cast<Transform>(), t => t.name == "pot_body");
            Feast feast = piece.GetComponent<Feast>();
            // Feast part 0 switches between High and Mid, part 1 between Mid and Low, and parts 2
            // and 3 gate the two steam effects at thresholds 0.1 and 0.4.
            Assert.Equal(new object[] { root.Find("Food_High").gameObject, root.Find("Food_Mid").gameObject, root.Find("Food_Low").gameObject, "fx_FoodSteam", 0.1f, "fx_FoodSteam_Bowl", 0.4f },
                new object[] { feast.m_feastParts[0].m_onAboveEquals, feast.m_feastParts[0].m_onBelow, feast.m_feastParts[1].m_onBelow,
                    feast.m_feastParts[2].m_onAboveEquals.name, feast.m_feastParts[2].m_threshold,
                    feast.m_feastParts[3].m_onAboveEquals.name, feast.m_feastParts[3].m_threshold });

            GameObject copy = Object.Instantiate(piece);
            Feast placed = copy.GetComponent<Feast>();
            placed.m_foodItem = null;
            MonoBehaviour.InvokeStart(copy);
            Assert.Same(item.ItemDrop, placed.m_foodItem);
            Assert.Equal(10, placed.m_eatStacks);
            var shown = new List<string>();
            // Records what is shown before the first bite and after each successful TryEat, so ten
            // servings give eleven entries ending with the empty state.
            do shown.Add(Host.Showing(placed)); while (placed.TryEat());
            // Worked: with n servings left, 10 to 7 show Food_High with both steams and 6 to 4
            // show Food_Mid with both. At 3/10 the 0.4 bowl steam drops, so 3 to 1 show Food_Low
            // with only the 0.1 steam, and 0 shows nothing.
            Assert.Equal(Enumerable.Range(0, 11).Select(i => 10 - i).Select(n => n >= 7 ? "Food_High, fx_FoodSteam, fx_FoodSteam_Bowl"
                : n >= 4 ? "Food_Mid, fx_FoodSteam, fx_FoodSteam_Bowl" : n >= 1 ? "Food_Low, fx_FoodSteam" : ""), shown);

            Transform drop = item.ItemPrefab.transform.Find("SerpentBreadBowlDrop");
            Assert.Equal(new[] { "board", "PotShared", "Food_High" }, drop.Cast<Transform>().Select(t => t.name));
            Assert.False(item.ItemPrefab.transform.Find("model").GetComponent<MeshRenderer>().enabled);
        }

        [Fact]
        public void SettleSeatsPiecesOnTheBoardAndStacksOnlyOnWhatTheyRestOn()
        {
            // The expected resting height is the clean board's top vertex minus the settle's Sink
            // depth.
            float surface = SerpentsHollowMeshBank.PlainsBoardClean.vertices.Max(v => v.y) - SerpentsHollowSettle.Sink;
            Transform parent = new GameObject("settle").transform;
            GameObject Seat(SerpentsHollowSettle settle, Mesh mesh, Pose pose, string tag) =>
                settle.Place(mesh, null, parent, pose, tag, tag, true);
            Mesh roll = SerpentsHollowMeshBank.BreadRoll, half = SerpentsHollowMeshBank.BreadHalf;

            // The placeholder rolls are too small to reach each other at the layout's spots, so
            // these are seated twice as large.
            Pose wholeA = new Pose(L.WholeA.Pos, L.WholeA.Euler, 2f), wholeF = new Pose(L.WholeF.Pos, L.WholeF.Euler, 2f);
            var stacked = new SerpentsHollowSettle();
            // A roll on an empty board bottoms out at the surface, to four decimals.
            Assert.Equal(surface, Lowest(Seat(stacked, roll, wholeA, "roll_A")), 4);
            float onRoll = Seat(stacked, roll, wholeF, "roll_F").transform.localPosition.y;
            // A fresh settle holds no earlier roll, so the same roll_F pose gives the board-only
            // height; the 0.02 margin shows roll_F rose onto roll_A.
            float onBoard = Seat(new SerpentsHollowSettle(), roll, wholeF, "roll_F").transform.localPosition.y;
            Assert.True(onRoll > onBoard + 0.02f, onRoll + " vs " + onBoard);

            // Slice 2 still rests on the board after slice 1 is seated, but rides above it once
            // slice 4 is seated first.
            var noSlice4 = new SerpentsHollowSettle();
            Seat(noSlice4, half, L.Slice1, "slice_1");
            Assert.Equal(surface, Lowest(Seat(noSlice4, half, L.Slice2, "slice_2")), 4);
            var withSlice4 = new SerpentsHollowSettle();
            Seat(withSlice4, half, L.Slice4, "slice_4");
            Assert.True(Lowest(Seat(withSlice4, half, L.Slice2, "slice_2")) > surface + 0.02f);
            // Removes the temporary parent together with every piece seated under it.
            Object.DestroyImmediate(parent.gameObject);
        }

        [Fact]
        public void ForeignPrefabsAreRefusedAndLeftUntouched()
        {
            // Clones of FeastPlains and its material are not serpent bowl prefabs, so both compose
            // calls must refuse them.
            GameObject piece = Object.Instantiate(ZNetScene.instance.GetPrefab("FeastPlains"));
            GameObject item = Object.Instantiate(ZNetScene.instance.GetPrefab("FeastPlains_Material"));
            Feast feast = piece.GetComponent<Feast>();
            List<Feast.FeastLevel> levels = feast.m_feastParts;
            // The snapshot strings cover every child, so any edit by the refused calls would show
            // as a difference.
            string before = V120DishTests.Snapshot(piece) + V120DishTests.Snapshot(item);

            string log = HostFixture.Logged(() =>
            {
                SerpentsHollowVisuals.Compose(piece, feast);
                SerpentsHollowVisuals.ComposeItemDrop(item, piece);
            });

            Assert.Contains("[Error  :Feasts] Compose refused to touch FeastPlains(Clone)", log);
            Assert.Contains("[Error  :Feasts] ComposeItemDrop refused to touch FeastPlains_Material(Clone) / FeastPlains(Clone)", log);
            Assert.Equal(before, V120DishTests.Snapshot(piece) + V120DishTests.Snapshot(item));
            // The same list instance proves m_feastParts was not even replaced.
            Assert.Same(levels, feast.m_feastParts);
        }

        [Fact]
        public void StagesHoldFewerRollsAndSlicesAndLeftoverDropsTheFilledBowlAndLadle()
        {
            Transform root = HostFixture.Piece("FeastSerpentBreadBowl").PiecePrefab.transform.Find("New").Find("SerpentBreadBowl");
            // Compares one stage's roll and slice spots with the layout poses and requires a smear
            // on every slice. It then counts vessel parts: empty bowl and lid always, but the
            // filled bowl and ladle parts only while served.
            void Check(string stage, Pose[] rolls, Pose[] slices, bool served)
            {
                List<Transform> parts = root.Find(stage).Cast<Transform>().ToList();
                Assert.Equal(Spots(rolls), Spots(parts.Where(p => p.name == "roll").Select(p => p.localPosition)));
                Assert.Equal(Spots(slices), Spots(parts.Where(p => p.name == "slice").Select(p => p.localPosition)));
                Assert.All(parts.Where(p => p.name == "slice"), p => Assert.NotNull(p.Find("smear")));
                Assert.Equal(new[] { 1, 1, served ? 1 : 0, served ? 1 : 0, served ? 1 : 0 },
                    new[] { "empty_bowl", "lid", "filled_bowl", "ladle_scoop", "ladle_handle" }.Select(n => parts.Count(p => p.name == n)));
            }
            Check("Food_High", new[] { L.WholeA, L.WholeB, L.WholeC, L.WholeD, L.WholeE, L.WholeF },
                new[] { L.Slice1, L.Slice2, L.Slice3, L.Slice4, L.Slice5, L.Slice6 }, true);
            Check("Food_Mid", new[] { L.WholeA, L.WholeC, L.WholeD }, new[] { L.Slice1, L.Slice2, L.Slice3 }, true);
            // At the low stage the filled bowl and ladle are gone.
            Check("Food_Low", new[] { L.WholeA }, new[] { L.Slice1 }, false);
        }

        /// <summary>
        /// Reduces poses to their positions so they compare against seated transforms.
        /// </summary>
        private static IEnumerable<string> Spots(IEnumerable<Pose> poses) => Spots(poses.Select(p => p.Pos));

        /// <summary>
        /// Keeps only x and z, formatted to three decimals with the invariant culture and sorted,
        /// so settled height and child order do not affect the comparison.
        /// </summary>
        private static IEnumerable<string> Spots(IEnumerable<Vector3> at) =>
            at.Select(p => p.x.ToString("F3", CultureInfo.InvariantCulture) + "," + p.z.ToString("F3", CultureInfo.InvariantCulture)).OrderBy(s => s);

        /// <summary>The lowest point of the seated mesh in its parent's space.</summary>
        private static float Lowest(GameObject go)
        {
            // The local TRS matrix maps each vertex into the parent's space before the minimum y
            // is taken, so scale counts, as with rolls seated at size 2.
            Matrix4x4 m = Matrix4x4.TRS(go.transform.localPosition, go.transform.localRotation, go.transform.localScale);
            return go.GetComponent<MeshFilter>().sharedMesh.vertices.Min(v => m.MultiplyPoint3x4(v).y);
        }
    }
}

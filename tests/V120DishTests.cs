/*
 * Covers catalog-driven dishes: for each V120Catalog entry it checks the registered item and
 * recipe, the piece composed from its V120LayoutBank layout, the stages a placed copy shows while
 * eaten, and the drop model. Other tests reach private members by reflection to check
 * ParseRecipe's cleanup and fallback. A Harmony prefix feeds chosen bytes as layouts.bin to check
 * the layout bank's error logging, and a further test shows the composer leaving a piece untouched
 * for an unknown layout id. Snapshot is shared with SerpentsHollowTests to detect any change to a
 * hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using HarmonyLib;
using Jotunn.Configs;
using Jotunn.Entities;
using MelleRia;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Feasts.Tests
{
    [Collection("Host")]
    public sealed class V120DishTests
    {
        /// <summary>
        /// Flags used for every private static lookup here.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Static;

        [Fact]
        public void EveryCatalogDishIsRegisteredComposedClaimedAndDropped()
        {
            GameObject plainsItem = ZNetScene.instance.GetPrefab("FeastPlains_Material");
            GameObject plains = ZNetScene.instance.GetPrefab("FeastPlains");
            foreach (V120Def def in V120Catalog.All)
            {
                CustomItem item = HostFixture.Item(def.MaterialPrefab);
                GameObject piece = HostFixture.Piece(def.PiecePrefab).PiecePrefab;
                // The model and full meshes stay the FeastPlains ones, shared by reference, while
                // the dish's look comes from added children.
                Assert.Same(MeshOf(plainsItem.transform.Find("model")), MeshOf(item.ItemPrefab.transform.Find("model")));
                Assert.Same(MeshOf(plains.transform.Find("New").Find("full")), MeshOf(piece.transform.Find("New").Find("full")));
                var shared = item.ItemDrop.m_itemData.m_shared;
                Assert.Equal(new[] { def.Health, def.Stamina, def.Eitr, def.Regen, def.DurationSeconds, def.Weight },
                    new[] { shared.m_food, shared.m_foodStamina, shared.m_foodEitr, shared.m_foodRegen, shared.m_foodBurnTime, shared.m_weight });
                Assert.Equal((def.Stack, def.TokenName, def.TokenDesc, ItemDrop.ItemData.ItemType.Consumable, def.Id + "_Icon"),
                    (shared.m_maxStackSize, shared.m_name, shared.m_description, shared.m_itemType, shared.m_icons[0].texture.name));
                Assert.Equal(def.DefaultRecipe, string.Join(",", item.Recipe.Requirements.Select(r => r.Item + ":" + r.Amount)));
                Assert.Equal("FoodPreparationTable", item.Recipe.CraftingStation);

                // Composed from the layout: the vessel, then fewer food parts stage by stage.
                Feast feast = piece.GetComponent<Feast>();
                Assert.Equal(def.Servings, feast.m_eatStacks);
                Assert.Same(item.ItemDrop, feast.m_foodItem);
                V120DishLayout layout = V120LayoutBank.Get(def.LayoutId);
                Transform root = piece.transform.Find("New").Find("TeldefenV120_" + def.LayoutId);
                // Vessels are every stage-0 instance plus the full stage's vessel instances not
                // already named in stage 0, so a vessel listed in both is counted once.
                int vessels = layout.Stage0.Length + layout.Stage10.Count(i => i.Vessel && layout.Stage0.All(v => v.Name != i.Name));
                // Food counts for stages 10, 6 and 3 must strictly fall and stay above zero, so no
                // two stages look alike and none is empty.
                int[] food = { Food(layout.Stage10), Food(layout.Stage6), Food(layout.Stage3) };
                Assert.True(food[0] > food[1] && food[1] > food[2] && food[2] > 0, def.Id);
                // Renderer counts, inactive ones included, must be the vessels under Vessel and
                // the three food counts under the Food stages.
                Assert.Equal(new[] { vessels }.Concat(food), new[] { "Vessel", "Food_High", "Food_Mid", "Food_Low" }
                    .Select(n => root.Find(n).GetComponentsInChildren<MeshRenderer>(true).Length));
                Assert.False(piece.transform.Find("New").Find("full").GetComponent<MeshRenderer>().enabled);
                Assert.Equal(layout.ColliderSize, piece.transform.Find("collider").GetComponent<BoxCollider>().size);
                Assert.Equal(new object[] { root.Find("Food_High").gameObject, root.Find("Food_Mid").gameObject, root.Find("Food_Low").gameObject },
                    new object[] { feast.m_feastParts[0].m_onAboveEquals, feast.m_feastParts[0].m_onBelow, feast.m_feastParts[1].m_onBelow });
                GameObject steamFx = piece.transform.Find("New").Find("fx_FoodSteam").gameObject;
                // Steam adds a third feast part; without it the steam effect object is left
                // inactive.
                Assert.Equal(def.EnableSteam ? 3 : 2, feast.m_feastParts.Count);
                if (def.EnableSteam) Assert.Same(steamFx, feast.m_feastParts[2].m_onAboveEquals);
                else Assert.False(steamFx.activeSelf);

                // A placed copy is claimed by its dish and eaten down stage by stage.
                GameObject copy = Object.Instantiate(piece);
                Feast placed = copy.GetComponent<Feast>();
                placed.m_foodItem = null;
                MonoBehaviour.InvokeStart(copy);
                Assert.Same(item.ItemDrop, placed.m_foodItem);
                Assert.Equal(def.Servings, placed.m_eatStacks);
                var shown = new List<string>();
                do shown.Add(Host.Showing(placed)); while (placed.TryEat());
                string steam = def.EnableSteam ? ", fx_FoodSteam" : "";
                // Worked: 10 to 7 servings show Food_High, 6 to 4 Food_Mid and 3 to 1 Food_Low,
                // each followed by the steam name when enabled; 0 shows nothing.
                Assert.Equal(Enumerable.Range(0, 11).Select(i => 10 - i).Select(n =>
                    n == 0 ? "" : (n >= 7 ? "Food_High" : n >= 4 ? "Food_Mid" : "Food_Low") + steam), shown);

                // The dropped item shows the whole dish in place of its own model, built once.
                Transform drop = item.ItemPrefab.transform.Find("TeldefenV120Drop");
                // The drop copies the whole composed dish, so renderer counts must match.
                Assert.Equal(root.GetComponentsInChildren<MeshRenderer>(true).Length, drop.GetComponentsInChildren<MeshRenderer>(true).Length);
                Assert.False(item.ItemPrefab.transform.Find("model").GetComponent<MeshRenderer>().enabled);
                // Calling ComposeItemDrop a second time must add no children, so the drop is built
                // only once.
                int children = item.ItemPrefab.transform.childCount;
                V120Composer.ComposeItemDrop(item.ItemPrefab, piece, def.LayoutId);
                Assert.Equal(children, item.ItemPrefab.transform.childCount);
            }

            // Checks two material tweaks on Food_High parts. The chicken uses a renamed copy
            // tinted above 1 over the vanilla texture, and the huntsman's onion gets its own tint,
            // with Onion required in that recipe.
            Material chicken = Part("FeastAmberRoost", "chicken").sharedMaterial;
            Assert.Equal("V120_chicken_lifted", chicken.name);
            Assert.Equal(new Color(1.25f, 1.12f, 0.96f, 1f), chicken.GetColor("_Color"));
            Assert.Equal("V120_chicken_vanilla", chicken.GetTexture("_MainTex").name);
            Assert.Contains("Onion", V120Catalog.All.Single(d => d.PiecePrefab == "FeastHuntsman").DefaultRecipe);
            Assert.Equal(new Color(1.28f, 0.80f, 0.36f, 1f), Part("FeastHuntsman", "onion").sharedMaterial.GetColor("_Color"));
        }

        [Fact]
        public void ParseRecipeRaisesAmountsToOneAndFallsBackToTheDefault()
        {
            var dish = new V120Dish(new V120Def { DefaultRecipe = "Bread:2,Honey:1" });
            MethodInfo parse = typeof(V120Dish).GetMethod("ParseRecipe", BindingFlags.NonPublic | BindingFlags.Instance);
            string Parse(string recipe) => string.Join(",",
                ((List<RequirementConfig>)parse.Invoke(dish, new object[] { recipe })).Select(r => r.Item + ":" + r.Amount));

            // Worked: spaces are trimmed, ';' separates entries as ',' does, and -3 is raised to
            // 1.
            Assert.Equal("Wood:5,Stone:1", Parse(" Wood : 5 ;Stone:-3"));
            // A non-numeric or missing amount becomes 1.
            Assert.Equal("Honey:1,Resin:1", Parse("Honey:lots,Resin"));
            // Empty input, or input yielding no entries, falls back to DefaultRecipe.
            Assert.Equal("Bread:2,Honey:1", Parse(""));
            Assert.Equal("Bread:2,Honey:1", Parse(" , ;:4"));
        }

        /// <summary>
        /// Bytes the Harmony prefix returns for layouts.bin; null makes the resource read as
        /// missing.
        /// </summary>
        private static byte[] _layoutsFed;

        /// <summary>
        /// As a Harmony prefix, returning false skips ReadResource and uses __result, while any
        /// other file name runs the real method.
        /// </summary>
        private static bool FeedLayouts(string fileName, ref byte[] __result)
        {
            if (fileName != "layouts.bin") return true;
            __result = _layoutsFed;
            return false;
        }

        [Fact]
        public void MissingOrMalformedLayoutsAreLoggedWithoutThrowing()
        {
            Type bank = typeof(V120LayoutBank);
            string[] fields = { "_loaded", "_meshes", "_textures", "_materials" };
            // The bank's cached statics are saved so the finally block can restore the real
            // layouts for the other tests in the collection.
            object[] saved = fields.Select(f => bank.GetField(f, Private).GetValue(null)).ToArray();
            var dishes = (Dictionary<string, V120DishLayout>)bank.GetField("Dishes", Private).GetValue(null);
            var savedDishes = dishes.ToList();
            MethodInfo read = bank.GetMethod("ReadResource", Private);
            MethodInfo feed = typeof(V120DishTests).GetMethod(nameof(FeedLayouts), Private);
            var harmony = new Harmony("Feasts.Tests.V120Layouts");
            harmony.Patch(read, prefix: new HarmonyMethod(feed));
            try
            {
                // Each fed content is paired with the error message it must produce.
                foreach ((string file, string error) in new[]
                {
                    ((string)null, "V120 layouts.bin missing."),
                    ("GF21\u0001\0\0\0", "Bad V120 layout magic."),
                    ("GF12\u0002\0\0\0", "Unsupported V120 layout version 2"),
                })
                {
                    _layoutsFed = file == null ? null : Encoding.ASCII.GetBytes(file);
                    // Resetting _loaded and clearing the caches forces the next Get to load again
                    // through the patched ReadResource.
                    foreach (string f in fields) bank.GetField(f, Private).SetValue(null, f == "_loaded" ? false : null);
                    dishes.Clear();
                    // Get must return null and log instead of throwing, and MeshAt(0) must also be
                    // null after the failed load.
                    string log = HostFixture.Logged(() => Assert.Null(V120LayoutBank.Get("amber-roost")));
                    Assert.Contains("[Error  :Feasts] " + error, log);
                    Assert.Null(V120LayoutBank.MeshAt(0));
                }
            }
            finally
            {
                // Unpatching and restoring run even when an assertion fails, because these statics
                // are shared across the Host collection.
                harmony.Unpatch(read, feed);
                for (int i = 0; i < fields.Length; i++) bank.GetField(fields[i], Private).SetValue(null, saved[i]);
                dishes.Clear();
                foreach (var kv in savedDishes) dishes[kv.Key] = kv.Value;
            }
        }

        [Fact]
        public void UnknownLayoutLeavesThePieceAsItWas()
        {
            GameObject copy = Object.Instantiate(ZNetScene.instance.GetPrefab("FeastPlains"));
            Feast feast = copy.GetComponent<Feast>();
            List<Feast.FeastLevel> levels = feast.m_feastParts;
            string before = Snapshot(copy);

            // An unknown id must only log: the snapshot and the m_feastParts reference stay the
            // same.
            string log = HostFixture.Logged(() => V120Composer.Compose(copy, feast, "no-such-dish", true));

            Assert.Contains("[Error  :Feasts] No V120 layout for no-such-dish", log);
            Assert.Equal(before, Snapshot(copy));
            Assert.Same(levels, feast.m_feastParts);
        }

        /// <summary>
        /// Counts the instances not flagged as Vessel.
        /// </summary>
        private static int Food(V120Inst[] stage) => stage.Count(i => !i.Vessel);

        private static Mesh MeshOf(Transform t) => t.GetComponent<MeshFilter>().sharedMesh;

        /// <summary>
        /// Takes the first Food_High child renderer whose object name contains the given part name.
        /// </summary>
        private static MeshRenderer Part(string piece, string name) =>
            HostFixture.Piece(piece).PiecePrefab.GetComponentsInChildren<MeshRenderer>(true)
                .First(r => r.gameObject.name.Contains(name) && r.transform.parent.name == "Food_High");

        /// <summary>
        /// Joins each transform's name, active flag, local position, renderer enabled state and
        /// mesh name; null-conditional access leaves blanks where a component is absent.
        /// </summary>
        internal static string Snapshot(GameObject go) => string.Join("|", go.GetComponentsInChildren<Transform>(true).Select(t =>
            t.name + t.gameObject.activeSelf + t.localPosition + t.GetComponent<Renderer>()?.enabled + t.GetComponent<MeshFilter>()?.sharedMesh?.name));
    }
}

/*
 * Checks the Grizzled Platter dish as the started plugin leaves it: the registered recipe, piece,
 * stats, icon, food stages and drop model, then recipe parsing, migration of saved legacy default
 * recipes, the stat multiplier with its fallback, the skip when a standalone copy is loaded, and
 * which stage a placed platter shows at each serving count. The tests share the Host collection
 * fixture, so any test that changes shared state (config bindings, feast stats, Chainloader
 * entries, placed copies) restores it or destroys what it made before it ends. WithConfig rebinds
 * the config to a temporary file for one body and returns what the binding wrote.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using Jotunn.Configs;
using Jotunn.Managers;
using MelleRia;
using UnityEngine;
using Xunit;

namespace Feasts.Tests
{
    [Collection("Host")]
    public sealed class GrizzledPlatterTests
    {
        /// <summary>
        /// The default recipe as Text prints it; the started dish must show it, and ParseRecipe
        /// falls back to it for empty or wholly unusable text.
        /// </summary>
        private const string DefaultParsed = "PulledBear 3, Carrot 4, Turnip 3, Thistle 1, SpiceForests 1";

        /// <summary>
        /// Single() throws unless exactly one GrizzledPlatterDish is in Plugin.Dishes, so a missing
        /// or doubled dish fails every test that reads this.
        /// </summary>
        private static GrizzledPlatterDish Dish => Plugin.Dishes.OfType<GrizzledPlatterDish>().Single();

        private static string Text(IEnumerable<RequirementConfig> reqs) => string.Join(", ", reqs.Select(r => r.Item + " " + r.Amount));

        private static float[] Stats(ItemDrop drop)
        {
            var s = drop.m_itemData.m_shared;
            return new[] { s.m_food, s.m_foodStamina, s.m_foodEitr, s.m_foodRegen, s.m_foodBurnTime };
        }

        /// <summary>Binds GrizzledPlatterConfig to a file holding cfg, runs body, puts the default binding back; returns the file.</summary>
        private static string WithConfig(string cfg, Action body)
        {
            // Saved before Bind replaces the four entries and restored in finally, so later tests
            // in the collection see the default binding again.
            var saved = (GrizzledPlatterConfig.StatMultiplier, GrizzledPlatterConfig.Recipe, GrizzledPlatterConfig.EnableSteam, GrizzledPlatterConfig.Servings);
            string path = Path.Combine(Path.GetTempPath(), "grizzled-" + Guid.NewGuid().ToString("N") + ".cfg");
            File.WriteAllText(path, cfg);
            try
            {
                GrizzledPlatterConfig.Bind(new ConfigFile(path, true));
                body();
                // Read before finally deletes the file, so it shows what the binding wrote back,
                // such as a migrated recipe line.
                return File.ReadAllText(path);
            }
            finally
            {
                (GrizzledPlatterConfig.StatMultiplier, GrizzledPlatterConfig.Recipe, GrizzledPlatterConfig.EnableSteam, GrizzledPlatterConfig.Servings) = saved;
                File.Delete(path);
            }
        }

        [Fact]
        public void StartedPluginRegistersTheDishItsStagesAndDropAndClaimsAPlacedCopy()
        {
            var item = HostFixture.Item(GrizzledPlatterDish.MaterialPrefab);
            var piece = HostFixture.Piece(GrizzledPlatterDish.PiecePrefab);
            var swampModel = GrizzledPlatterDish.FindPrefab("FeastSwamps_Material").transform.Find("model");
            // Assert.Same asks for the swamp feast model's very material instance on the item's
            // model, not an equal copy.
            Assert.Same(swampModel.GetComponent<MeshRenderer>().sharedMaterial,
                item.ItemPrefab.transform.Find("model").GetComponent<MeshRenderer>().sharedMaterial);
            Assert.Equal("FoodPreparationTable 1: " + DefaultParsed,
                item.Recipe.CraftingStation + " " + item.Recipe.MinStationLevel + ": " + Text(item.Recipe.Requirements));
            Assert.Equal("ServingTray / Feasts", piece.PieceTable + " / " + piece.Category);
            // With the default multiplier these are the swamp feast's own values: 35 health, 35
            // stamina, 0 eitr, 3 regen and 3000 burn time.
            Assert.Equal(new[] { 35f, 35f, 0f, 3f, 3000f }, Stats(item.ItemDrop));
            Sprite icon = item.ItemDrop.m_itemData.m_shared.m_icons.Single();
            Assert.Equal("GrizzledPlatter_Icon", icon.texture.name);
            Assert.Same(icon, piece.Piece.m_icon);

            // Both objects of every feast level, kept only if named Food_, so the order checked
            // next follows the order of m_feastParts.
            var stages = piece.PiecePrefab.GetComponent<Feast>().m_feastParts
                .SelectMany(l => new[] { l.m_onAboveEquals, l.m_onBelow }).Where(go => go != null && go.name.StartsWith("Food_")).ToList();
            Assert.Equal(new[] { "Food_High", "Food_Mid", "Food_Low" }, stages.Select(s => s.name));
            Assert.All(stages, s => Assert.NotEmpty(s.GetComponentsInChildren<Renderer>(true)));
            Assert.Equal(new[] { true, false, false }, stages.Select(s => s.transform.Find("BuffetHerbs") != null));

            // A copy that lost its food item and collider gets them back when it starts.
            GameObject copy = UnityEngine.Object.Instantiate(piece.PiecePrefab);
            Feast placed = copy.GetComponent<Feast>();
            placed.m_foodItem = null;
            UnityEngine.Object.DestroyImmediate(copy.transform.Find("collider").gameObject);
            MonoBehaviour.InvokeStart(copy);
            // The restored item must be the registered drop itself, typed Consumable, not the
            // Material type the loaded feast items carry.
            Assert.Same(item.ItemDrop, placed.m_foodItem);
            Assert.Equal(ItemDrop.ItemData.ItemType.Consumable, placed.m_foodItem.m_itemData.m_shared.m_itemType);
            Assert.True(copy.transform.Find("collider").GetComponent<BoxCollider>().enabled);
            UnityEngine.Object.Destroy(copy);

            Transform drop = item.ItemPrefab.transform.Find("GrizzledPlatterDrop");
            // Only direct children are walked, and Distinct folds repeated names, so several parts
            // may be called board or Food_High.
            Assert.Equal(new[] { "board", "Food_High" }, drop.Cast<Transform>().Select(c => c.name).Distinct());
            // Bounds is a struct, so Encapsulate grows the lambda's copy a; returning it carries
            // the growing box into the next step.
            Bounds box = drop.GetComponentsInChildren<Renderer>().Select(r => r.bounds).Aggregate((a, b) => { a.Encapsulate(b); return a; });
            // Whichever horizontal side is larger must be 0.6 to three decimal places; the height
            // is not checked.
            Assert.Equal(0.6f, Mathf.Max(box.size.x, box.size.z), 3);
            // Every copied part keeps the place it has on the piece, however deep it sits.
            var parts = piece.PiecePrefab.GetComponentsInChildren<MeshRenderer>(true)
                .Select(r => piece.PiecePrefab.transform.InverseTransformPoint(r.transform.position)).ToList();
            // Each drop renderer, measured in the drop's own space, must sit within 1e-3 of some
            // piece renderer (inactive ones included) measured in the piece's space.
            Assert.All(drop.GetComponentsInChildren<MeshRenderer>(), r =>
                Assert.Contains(parts, p => (p - drop.InverseTransformPoint(r.transform.position)).magnitude < 1e-3f));
            Assert.False(item.ItemPrefab.transform.Find("model").GetComponent<MeshRenderer>().enabled);
        }

        [Theory]
        [InlineData("Carrot:4;Turnip", "Carrot 4, Turnip 1")]
        [InlineData("Carrot x4,TurnipX2;Bread*3", "Carrot 4, Turnip 2, Bread 3")]
        [InlineData("Carrot:abc,Turnip:0,Bread:-2,Thistle:2", "Thistle 2")]
        [InlineData("", DefaultParsed)]
        [InlineData("Carrot:0;Turnip:none", DefaultParsed)]
        public void ParseRecipeSplitsEntriesSkipsBadAmountsAndFallsBackToTheDefault(string raw, string expected)
        {
            // Cases: ';' and ',' both split entries; ':', 'x', 'X' and '*' give the amount, and a
            // bare name counts 1; an entry whose amount is not a positive number is dropped whole,
            // so only Thistle 2 survives the third line; empty text or nothing usable gives the
            // default.
            Assert.Equal(expected, Text(GrizzledPlatterDish.ParseRecipe(raw)));
        }

        [Theory]
        [InlineData(GrizzledPlatterConfig.LegacyDefaultRecipeV1, GrizzledPlatterConfig.DefaultRecipe)]
        [InlineData(GrizzledPlatterConfig.LegacyDefaultRecipeV2, GrizzledPlatterConfig.DefaultRecipe)]
        [InlineData("PulledBear:3,Carrot:4,QueensJam:2,SpiceForests:2", "PulledBear:3,Carrot:4,QueensJam:2,SpiceForests:2")]
        public void SavedLegacyDefaultRecipeMovesToTheCurrentDefaultAndAPlayerEditStays(string saved, string expected)
        {
            string value = null;
            string file = WithConfig("[GrizzledPlatter - Crafting]\nRecipe = " + saved + "\n", () => value = GrizzledPlatterConfig.Recipe.Value);
            Assert.Equal(expected, value);
            // The file must hold the line with an Environment.NewLine ending, so the saved text,
            // not only the read value, carries the migrated or kept recipe.
            Assert.Contains("Recipe = " + expected + Environment.NewLine, file);
        }

        [Theory]
        [InlineData(1.5f, false, 52.5f, 4.5f)]
        [InlineData(-1f, false, 0f, 0f)]
        [InlineData(2f, true, 70f, 6f)]
        public void StatsAreTheSwampFeastsOrTheFallbackTimesTheMultiplierClampedAtZero(float multiplier, bool noFeastFood, float health, float regen)
        {
            // FindSwampFood tries the swamp feast, then the black forest one, before the constants.
            var sources = new[] { "FeastSwamps_Material", "FeastBlackforest_Material" }
                .Select(n => GrizzledPlatterDish.FindPrefab(n).GetComponent<ItemDrop>().m_itemData.m_shared).ToArray();
            var saved = sources.Select(s => (s.m_food, s.m_foodStamina, s.m_foodBurnTime)).ToArray();
            try
            {
                // Food, stamina and burn time at zero on both feasts leave neither usable, which
                // forces the baked-in constants.
                if (noFeastFood)
                    foreach (var s in sources) s.m_food = s.m_foodStamina = s.m_foodBurnTime = 0f;
                string cfg = "[GrizzledPlatter - Food]\nStatMultiplier = " + multiplier.ToString(CultureInfo.InvariantCulture) + "\n";
                WithConfig(cfg, () =>
                {
                    string log = HostFixture.Logged(Dish.ApplyRegisteredStats);
                    // Worked cases: 1.5 times the swamp feast's 35 and 3 gives 52.5 and 4.5; -1 is
                    // clamped to 0; the fallback with 2 gives 70 and 6. Eitr stays 0 and burn time
                    // 3000 in all three, so burn time is not multiplied.
                    Assert.Equal(new[] { health, health, 0f, regen, 3000f }, Stats(GrizzledPlatterDish.FindMaterialDrop()));
                    Assert.Equal(noFeastFood, log.Contains("Using baked-in"));
                });
            }
            finally
            {
                for (int i = 0; i < sources.Length; i++)
                    (sources[i].m_food, sources[i].m_foodStamina, sources[i].m_foodBurnTime) = saved[i];
                // Re-applied after the feasts are restored and after WithConfig has put the
                // default binding back, so later tests see the normal stats.
                Dish.ApplyRegisteredStats();
            }
        }

        [Fact]
        public void StandaloneCopyLoadedSkipsRegistrationWithAWarning()
        {
            const string soloGuid = "com.exampledev.valheim.PulledBearFeast";
            int items = ItemManager.Instance.Items.Count;
            // Listing this GUID as loaded must make ShouldRegister answer false and warn with it;
            // finally removes the entry again.
            Chainloader.PluginInfos[soloGuid] = new PluginInfo();
            try
            {
                var dish = new GrizzledPlatterDish();
                // Starts true so that Assert.False shows the call really returned false.
                bool should = true;
                // Register is called even after a false answer; the asserts below need it to add
                // no item and log no Registered line by itself.
                string log = HostFixture.Logged(() => { should = dish.ShouldRegister(); dish.Register(null); });
                Assert.False(should);
                Assert.Contains("[Warning:Feasts] Standalone Grizzled Platter (" + soloGuid, log);
                Assert.DoesNotContain("Registered", log);
                Assert.Equal(items, ItemManager.Instance.Items.Count);
            }
            finally { Chainloader.PluginInfos.Remove(soloGuid); }
        }

        [Fact]
        public void PlacedCopyShowsEachStageToItsBandEdgeAndSteamWhileAServingIsLeft()
        {
            // Counts at the edges of each band: 10 to 7 show Food_High, 6 to 4 Food_Mid, 3 to 1
            // Food_Low, each with steam; at 0 nothing shows, steam included.
            var edges = new Dictionary<int, string>
            {
                { 10, "Food_High, fx_FoodSteam" }, { 7, "Food_High, fx_FoodSteam" },
                { 6, "Food_Mid, fx_FoodSteam" }, { 4, "Food_Mid, fx_FoodSteam" },
                { 3, "Food_Low, fx_FoodSteam" }, { 1, "Food_Low, fx_FoodSteam" }, { 0, "" }
            };
            Feast placed = Host.Place(HostFixture.Piece(GrizzledPlatterDish.PiecePrefab).PiecePrefab);
            var seen = new List<int>();
            // Each pass checks the current count before eating, so 10 is checked before the first
            // TryEat and 0 in the pass whose TryEat returns false.
            do
            {
                if (edges.TryGetValue(placed.GetStackSize(), out string shown))
                {
                    Assert.Equal(shown, Host.Showing(placed));
                    seen.Add(placed.GetStackSize());
                }
            } while (placed.TryEat());
            // seen must equal the keys in the dictionary's order, so each edge count is reached
            // exactly once and in falling order.
            Assert.Equal(edges.Keys, seen);
            UnityEngine.Object.Destroy(placed.gameObject);
        }
    }
}

/*
 * Registers a feast dish through Jotunn: a material item crafted at the food preparation table and
 * a serving-tray piece whose Feast component serves that material as food. Food stats come from a
 * vanilla feast reference found by FindSwampFood, scaled by the configured multiplier, or from
 * baked-in fallback numbers when no reference has live values. BindConfig must run before
 * Register, which reads the config entries. Register sets the shared _registered flag, which gates
 * TryEnsurePlacedFeast and ApplyRegisteredStats; both route through EnsurePlacedFeast to re-point
 * a feast at the material and give it an interact collider.
 */
using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// All state lives in static fields, so every instance shares the registration flag and icon.
    /// </summary>
    internal sealed class GrizzledPlatterDish : IFeastDish
    {
        public const string MaterialPrefab = "FeastPulledBear_Material";
        public const string PiecePrefab = "FeastPulledBear";
        public const string TokenName = "$item_feastpulledbear";
        public const string TokenDesc = "$item_feastpulledbear_desc";

        /// <summary>
        /// Set only after the piece is added in Register; it stays false when ShouldRegister
        /// rejects registration.
        /// </summary>
        private static bool _registered;

        /// <summary>
        /// These fallbacks apply when no reference has positive food, stamina or burn time; 3000
        /// seconds is logged as 3000 / 60 = 50 minutes.
        /// </summary>
        private const float FallbackHealth = 35f;
        private const float FallbackStamina = 35f;
        private const float FallbackEitr = 0f;
        private const float FallbackRegen = 3f;
        private const float FallbackDurationSeconds = 3000f;
        private const float FallbackWeight = 10f;
        private const int FallbackStack = 5;
        private const int FallbackServings = 10;

        /// <summary>
        /// Reused by every later ApplyFoodStats call, so stats applied again after registration
        /// keep the same sprite.
        /// </summary>
        private static Sprite _icon;

        public string Id { get { return "GrizzledPlatter"; } }
        public string DisplayName { get { return "Grizzled Platter"; } }

        /// <summary>
        /// Returns false when a separately packaged build of the same dish is detected by plugin
        /// GUID or assembly name, so the same prefab names are not added twice.
        /// </summary>
        public bool ShouldRegister()
        {
            const string soloGuid = "com.exampledev.valheim.PulledBearFeast";
            const string soloAssembly = "PulledBearFeast";
            if (FeastHelpers.IsPluginLoaded(soloGuid) || FeastHelpers.IsAssemblyLoaded(soloAssembly))
            {
                Plugin.Log.LogWarning(
                    "Standalone Grizzled Platter (" + soloGuid + " / " + soloAssembly +
                    ".dll) is also loaded. Teldefen's Feasts will skip registering Grizzled Platter " +
                    "(" + PiecePrefab + " / " + MaterialPrefab + ") to avoid duplicate prefabs. " +
                    "Remove the standalone ExampleAuthor-GrizzledPlatter package and restart.");
                return false;
            }

            return true;
        }

        public void BindConfig(ConfigFile config)
        {
            GrizzledPlatterConfig.Bind(config);
        }

        /// <summary>
        /// Keys omit the leading $ that TokenName and TokenDesc carry.
        /// </summary>
        public void AddLocalization(CustomLocalization loc)
        {
            loc.AddTranslation("English", new Dictionary<string, string>
            {
                {
                    "item_feastpulledbear",
                    "Grizzled Platter"
                },
                {
                    "item_feastpulledbear_desc",
                    "A Grizzled Platter of bear meat cooked until it falls apart, spread across a " +
                    "wooden board with roasted carrot and turnip chunks nestled in the shreds. " +
                    "Served steaming hot, it is a feast for the whole hall."
                }
            });
        }

        /// <summary>
        /// Matching is by substring of the GameObject name, so an instance named with a suffix such
        /// as "(Clone)" still matches. It returns true only when this dish handled the feast, which
        /// lets a caller tell whether the feast was claimed.
        /// </summary>
        public bool TryEnsurePlacedFeast(Feast feast)
        {
            if (!_registered || feast == null)
                return false;

            var goName = feast.gameObject.name;
            if (goName == null || goName.IndexOf(PiecePrefab) < 0)
                return false;

            EnsurePlacedFeast(feast);
            return true;
        }

        /// <summary>
        /// Order matters: icon first, then the stat reference, the material item (cloned from the
        /// swamp feast material), the piece (cloned from the black forest feast), Feast setup,
        /// visuals and the log that reads the applied stats.
        /// </summary>
        public void Register(Sprite icon)
        {
            if (!ShouldRegister())
                return;

            // The embedded icon wins; the passed icon is used when the resource is absent or fails
            // to decode.
            _icon = LoadDishIcon() ?? icon;

            var swampFood = FindSwampFood();
            var swampFeastGo = FindPrefab("FeastSwamps");
            // When the swamp feast prefab is missing, servings use the constant fallback and the
            // cloned use distance and eat effect are left as they are.
            var feastSwamps = swampFeastGo != null ? swampFeastGo.GetComponent<Feast>() : null;

            // Weight and stack size start at the fallbacks; ApplyFoodStats overwrites them when
            // the reference has positive values.
            var matConfig = new ItemConfig
            {
                Name = TokenName,
                Description = TokenDesc,
                CraftingStation = CraftingStations.FoodPreparationTable,
                MinStationLevel = 1,
                Amount = 1,
                Weight = FallbackWeight,
                StackSize = FallbackStack
            };

            if (_icon != null)
                matConfig.Icon = _icon;

            // Invalid entries are dropped, and a recipe left with no valid entries is replaced by
            // the default.
            foreach (var req in ParseRecipe(GrizzledPlatterConfig.Recipe.Value))
                matConfig.AddRequirement(req);

            var materialItem = new CustomItem(MaterialPrefab, "FeastSwamps_Material", matConfig);
            ItemManager.Instance.AddItem(materialItem);
            ApplyFoodStats(materialItem.ItemDrop, swampFood, _icon);

            var pieceConfig = new PieceConfig
            {
                Name = TokenName,
                Description = TokenDesc,
                PieceTable = PieceTables.ServingTray,
                Category = PieceCategories.Feasts,
                AllowedInDungeons = false
            };

            if (_icon != null)
                pieceConfig.Icon = _icon;

            // One material is used per placement; the true flag sets the requirement's recover
            // option.
            pieceConfig.AddRequirement(MaterialPrefab, 1, true);

            // Cloning carries over the source piece's components; the code below copes with its
            // ItemDrop or Feast being absent.
            var pieceItem = new CustomPiece(PiecePrefab, "FeastBlackforest", pieceConfig);
            PieceManager.Instance.AddPiece(pieceItem);
            // The flag is set before the prefab null check, so later lookups by name still run
            // even if this registration pass bails out.
            _registered = true;

            var piecePrefab = pieceItem.PiecePrefab;
            if (piecePrefab == null)
            {
                Plugin.Log.LogError("Feast piece prefab was not created.");
                return;
            }

            var pieceDrop = piecePrefab.GetComponent<ItemDrop>();
            if (pieceDrop != null)
                ApplyFoodStats(pieceDrop, swampFood, _icon);

            var feast = piecePrefab.GetComponent<Feast>();
            if (feast == null)
                feast = piecePrefab.AddComponent<Feast>();

            // Example: Servings 10 gives 10. Servings 0 or below uses the swamp feast's
            // m_eatStacks, or 10 if that feast is missing. Mathf.Max keeps at least 1 even when
            // the source value is 0.
            feast.m_eatStacks = Mathf.Max(1,
                GrizzledPlatterConfig.Servings.Value > 0
                    ? GrizzledPlatterConfig.Servings.Value
                    : (feastSwamps != null ? feastSwamps.m_eatStacks : FallbackServings));
            // Preferring the material drop means eating a serving grants the material's stats.
            feast.m_foodItem = materialItem.ItemDrop != null ? materialItem.ItemDrop : pieceDrop;

            // The swamp feast's eat effect is copied only when it is non-null, so a null value
            // never replaces the cloned effect.
            if (feastSwamps != null)
            {
                feast.m_useDistance = feastSwamps.m_useDistance;
                if (feastSwamps.m_eatEffect != null)
                    feast.m_eatEffect = feastSwamps.m_eatEffect;
            }

            GrizzledPlatterVisuals.Compose(piecePrefab, feast);

            // This looks the material up by name and reapplies stats; if the lookup fails, the
            // m_foodItem assigned above is kept.
            EnsurePlacedFeast(feast);

            // Uses the item prefab if present, otherwise the drop's GameObject, otherwise null.
            GrizzledPlatterVisuals.ComposeItemDrop(
                materialItem.ItemPrefab != null ? materialItem.ItemPrefab : materialItem.ItemDrop != null ? materialItem.ItemDrop.gameObject : null,
                piecePrefab);

            // Minutes are burn time divided by 60, so 3000 seconds logs as 50.
            Plugin.Log.LogInfo(
                string.Format(
                    "Registered {0}: {1:0} health, {2:0} stamina, {3:0} eitr, {4:0} regen, {5:0} min, {6} servings. Recipe: {7}",
                    PiecePrefab,
                    materialItem.ItemDrop.m_itemData.m_shared.m_food,
                    materialItem.ItemDrop.m_itemData.m_shared.m_foodStamina,
                    materialItem.ItemDrop.m_itemData.m_shared.m_foodEitr,
                    materialItem.ItemDrop.m_itemData.m_shared.m_foodRegen,
                    materialItem.ItemDrop.m_itemData.m_shared.m_foodBurnTime / 60f,
                    feast.m_eatStacks,
                    GrizzledPlatterConfig.Recipe.Value));
        }

        /// <summary>
        /// Stats are computed from the reference or the fallbacks, never from the target's current
        /// values, so repeated calls do not compound the multiplier. A reference counts only when
        /// food, stamina or burn time is positive. Example: multiplier 1.5 with 35/35/0/3 gives
        /// 52.5/52.5/0/4.5 with an unchanged duration. A negative multiplier is clamped to 0.
        /// </summary>
        private static void ApplyFoodStats(ItemDrop target, ItemDrop reference, Sprite icon)
        {
            if (target == null || target.m_itemData == null || target.m_itemData.m_shared == null)
                return;

            var shared = target.m_itemData.m_shared;
            var multiplier = Mathf.Max(0.0f, GrizzledPlatterConfig.StatMultiplier.Value);
            var src = reference != null ? reference.m_itemData?.m_shared : null;

            if (src != null && (src.m_food > 0f || src.m_foodStamina > 0f || src.m_foodBurnTime > 0f))
            {
                shared.m_food = src.m_food * multiplier;
                shared.m_foodStamina = src.m_foodStamina * multiplier;
                shared.m_foodEitr = src.m_foodEitr * multiplier;
                shared.m_foodRegen = src.m_foodRegen * multiplier;
                // Duration is copied unscaled; only the four stat values use the multiplier.
                shared.m_foodBurnTime = src.m_foodBurnTime;
                // Weight and stack size are overwritten only when the reference value is positive;
                // otherwise the target keeps its own.
                if (src.m_weight > 0f)
                    shared.m_weight = src.m_weight;
                if (src.m_maxStackSize > 0)
                    shared.m_maxStackSize = src.m_maxStackSize;
            }
            else
            {
                // Unlike the reference branch, this one overwrites weight and stack size
                // unconditionally.
                Plugin.Log.LogInfo("Using baked-in Swamp Dweller's Delight stats (live prefab values were not ready or were empty).");
                shared.m_food = FallbackHealth * multiplier;
                shared.m_foodStamina = FallbackStamina * multiplier;
                shared.m_foodEitr = FallbackEitr * multiplier;
                shared.m_foodRegen = FallbackRegen * multiplier;
                shared.m_foodBurnTime = FallbackDurationSeconds;
                shared.m_weight = FallbackWeight;
                shared.m_maxStackSize = FallbackStack;
            }

            // Forced to Consumable whatever the cloned source carried, in both branches.
            shared.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

            // The consume effect is copied even when the reference had no positive stats and the
            // fallback numbers were used.
            if (src != null && src.m_consumeStatusEffect != null)
                shared.m_consumeStatusEffect = src.m_consumeStatusEffect;

            if (shared.m_appendToolTip != null)
            {
                Plugin.Log.LogInfo("Cleared inherited m_appendToolTip (" + shared.m_appendToolTip.name + ") to prevent doubled food stats in the tooltip.");
                shared.m_appendToolTip = null;
            }

            // Clones keep the source item's name and description, so both are reset to this dish's
            // tokens.
            shared.m_name = TokenName;
            shared.m_description = TokenDesc;

            // Replaces the whole icon array with one sprite; with no icon, the cloned icons stay.
            if (icon != null)
                shared.m_icons = new[] { icon };
        }

        /// <summary>
        /// Returns null when the prefab is not found or has no ItemDrop.
        /// </summary>
        internal static ItemDrop FindMaterialDrop()
        {
            var go = FindPrefab(MaterialPrefab);
            if (go == null)
                return null;

            return go.GetComponent<ItemDrop>();
        }

        /// <summary>
        /// Runs on the registered prefab and on placed feasts. With the material found, it becomes
        /// the food item and gets fresh stats. Without it, an empty food item falls back to the
        /// piece's own ItemDrop, and an already set one is kept.
        /// </summary>
        internal static void EnsurePlacedFeast(Feast feast)
        {
            if (feast == null)
                return;

            var material = FindMaterialDrop();
            if (material != null)
            {
                feast.m_foodItem = material;
                ApplyFoodStats(material, FindSwampFood(), _icon);
            }
            else if (feast.m_foodItem == null)
            {
                feast.m_foodItem = feast.GetComponent<ItemDrop>();
                Plugin.Log.LogWarning("Material item was missing; Feast.m_foodItem fell back to the piece ItemDrop.");
            }

            if (feast.m_foodItem != null && feast.m_foodItem.m_itemData != null && feast.m_foodItem.m_itemData.m_shared != null)
                feast.m_foodItem.m_itemData.m_shared.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

            EnsureInteractCollider(feast.gameObject);
            LogFeastState(feast);
        }

        /// <summary>
        /// Reuses a direct child named exactly "collider", creating it and a BoxCollider only if
        /// missing. Its transform, active state and box are then reset every time. Example: center
        /// y 0.16 with height 0.45 spans local y from -0.065 to 0.385.
        /// </summary>
        internal static void EnsureInteractCollider(GameObject piece)
        {
            if (piece == null)
                return;

            var existing = piece.transform.Find("collider");
            var box = existing != null ? existing.GetComponent<BoxCollider>() : null;
            if (box == null)
            {
                var go = existing != null ? existing.gameObject : new GameObject("collider");
                if (existing == null)
                    go.transform.SetParent(piece.transform, false);

                box = go.GetComponent<BoxCollider>();
                if (box == null)
                    box = go.AddComponent<BoxCollider>();

                existing = go.transform;
                Plugin.Log.LogInfo("Added a feast interact collider on " + piece.name);
            }

            existing.gameObject.SetActive(true);
            existing.localPosition = Vector3.zero;
            existing.localRotation = Quaternion.identity;
            existing.localScale = Vector3.one;
            box.enabled = true;
            box.center = new Vector3(0f, 0.16f, 0f);

            box.size = new Vector3(1.55f, 0.45f, 1.55f);
        }

        /// <summary>
        /// Diagnostic only; with no food item, or no shared data on it, the log shows zeros and
        /// "none".
        /// </summary>
        internal static void LogFeastState(Feast feast)
        {
            if (feast == null)
                return;

            var food = feast.m_foodItem;
            var foodName = food != null ? food.name : "null";
            var itemType = "none";
            float h = 0f;
            float st = 0f;
            float r = 0f;
            float min = 0f;
            if (food != null && food.m_itemData != null && food.m_itemData.m_shared != null)
            {
                var sh = food.m_itemData.m_shared;
                itemType = sh.m_itemType.ToString();
                h = sh.m_food;
                st = sh.m_foodStamina;
                r = sh.m_foodRegen;
                min = sh.m_foodBurnTime / 60f;
            }

            // Passing true counts colliders on inactive children as well.
            int colliders = feast.GetComponentsInChildren<Collider>(true).Length;
            Plugin.Log.LogInfo(
                string.Format(
                    "Feast state on {0}: foodItem={1} itemType={2} food={3:0}/{4:0} regen={5:0} {6:0}min stacks={7} colliders={8}",
                    feast.gameObject.name,
                    foodName,
                    itemType,
                    h,
                    st,
                    r,
                    min,
                    feast.m_eatStacks,
                    colliders));
        }

        /// <summary>
        /// Does nothing before registration. The feast's food item can be the same object as the
        /// material, so one item may be updated twice; that is harmless because each pass
        /// recomputes from the reference.
        /// </summary>
        public void ApplyRegisteredStats()
        {
            if (!_registered)
                return;

            var swampFood = FindSwampFood();
            var material = FindPrefab(MaterialPrefab)?.GetComponent<ItemDrop>();
            var piecePrefab = FindPrefab(PiecePrefab);

            if (material != null)
                ApplyFoodStats(material, swampFood, _icon);

            if (piecePrefab != null)
            {
                var pieceDrop = piecePrefab.GetComponent<ItemDrop>();
                if (pieceDrop != null)
                    ApplyFoodStats(pieceDrop, swampFood, _icon);

                var feast = piecePrefab.GetComponent<Feast>();
                if (feast != null && feast.m_foodItem != null)
                    ApplyFoodStats(feast.m_foodItem, swampFood, _icon);

                if (feast != null)
                    EnsurePlacedFeast(feast);
            }

            if (material != null && material.m_itemData != null && material.m_itemData.m_shared != null)
            {
                var sh = material.m_itemData.m_shared;
                Plugin.Log.LogInfo(
                    string.Format(
                        "Applied feast stats: {0:0} health, {1:0} stamina, {2:0} eitr, {3:0} regen, {4:0} min",
                        sh.m_food,
                        sh.m_foodStamina,
                        sh.m_foodEitr,
                        sh.m_foodRegen,
                        sh.m_foodBurnTime / 60f));
            }
        }

        /// <summary>
        /// Candidate order runs from the swamp material, its feast's food item and its piece drop
        /// to the same three for the black forest feast. All six lookups run before either pass.
        /// The first pass returns the first candidate with positive food, stamina or burn time. The
        /// second returns the first non-null one, whose zero stats make ApplyFoodStats use the
        /// fallbacks.
        /// </summary>
        private static ItemDrop FindSwampFood()
        {
            var candidates = new ItemDrop[]
            {
                FindPrefab("FeastSwamps_Material")?.GetComponent<ItemDrop>(),
                FindPrefab("FeastSwamps")?.GetComponent<Feast>()?.m_foodItem,
                FindPrefab("FeastSwamps")?.GetComponent<ItemDrop>(),
                FindPrefab("FeastBlackforest_Material")?.GetComponent<ItemDrop>(),
                FindPrefab("FeastBlackforest")?.GetComponent<Feast>()?.m_foodItem,
                FindPrefab("FeastBlackforest")?.GetComponent<ItemDrop>()
            };

            foreach (var drop in candidates)
            {
                var sh = drop?.m_itemData?.m_shared;
                if (sh == null)
                    continue;

                if (sh.m_food > 0f || sh.m_foodStamina > 0f || sh.m_foodBurnTime > 0f)
                    return drop;
            }

            foreach (var drop in candidates)
            {
                if (drop != null)
                    return drop;
            }

            return null;
        }

        internal static GameObject FindPrefab(string name)
        {
            return FeastHelpers.FindPrefab(name);
        }

        /// <summary>
        /// Entries are separated by ',' or ';', and the first ':', 'x', 'X' or '*' in an entry
        /// splits the name from the amount. Example: "PulledBear:3;Turnip" gives PulledBear 3 and
        /// Turnip 1.
        /// </summary>
        internal static IEnumerable<RequirementConfig> ParseRecipe(string raw, string defaultRecipe = GrizzledPlatterConfig.DefaultRecipe)
        {
            var list = new List<RequirementConfig>();

            if (string.IsNullOrEmpty(raw))
                raw = defaultRecipe;

            var parts = raw.Split(
                new[] { ',', ';' },
                StringSplitOptions.RemoveEmptyEntries);

            foreach (var part in parts)
            {
                var trimmed = part.Trim();
                if (trimmed.Length == 0)
                    continue;

                var segments = trimmed.Split(new[] { ':', 'x', 'X', '*' }, 2);
                var item = segments[0].Trim();
                var amount = 1;
                if (segments.Length > 1)
                    int.TryParse(segments[1].Trim(), out amount);

                if (string.IsNullOrEmpty(item) || amount <= 0)
                    continue;

                list.Add(new RequirementConfig
                {
                    Item = item,
                    Amount = amount
                });
            }

            // When every entry was invalid, the default string is parsed instead.
            if (list.Count == 0)
            {
                Plugin.Log.LogWarning("Recipe parsed empty, falling back to default.");
                return ParseRecipe(defaultRecipe, defaultRecipe);
            }

            return list;
        }

        /// <summary>
        /// Tries two resource names in turn. LoadImage resizes the 2x2 placeholder texture to the
        /// image's size, and the sprite uses a centred pivot at 100 pixels per unit. Any exception
        /// is logged and null is returned, so Register uses the icon it was passed.
        /// </summary>
        private static Sprite LoadDishIcon()
        {
            try
            {
                var bytes = SerpentsHollowMeshBank.ReadResource("GrizzledPlatter.icon.png");
                if (bytes == null || bytes.Length == 0)
                    bytes = SerpentsHollowMeshBank.ReadResource("Dishes.GrizzledPlatter.icon.png");

                if (bytes != null && bytes.Length > 0)
                {
                    var tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                    if (ImageConversion.LoadImage(tex, bytes))
                    {
                        tex.name = "GrizzledPlatter_Icon";
                        Plugin.Log.LogInfo("Loaded Grizzled Platter icon from embedded resource.");
                        return Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f), 100f);
                    }
                }
            }
            catch (Exception e)
            {
                Plugin.Log.LogWarning("Could not load embedded Grizzled Platter icon: " + e.Message);
            }

            return null;
        }
    }
}

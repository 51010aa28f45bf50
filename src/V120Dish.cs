/*
 * Defines one configurable feast dish from a V120Def: it binds config entries, adds English text,
 * and registers both a craftable food item and a placeable feast piece cloned from the vanilla
 * Plains feast. BindConfig must run before Register, because Register reads the recipe and
 * servings entries. Register builds the item and the piece, then edits the piece prefab's Feast
 * component and visuals. ApplyRegisteredStats and TryEnsurePlacedFeast later copy the same food
 * stats back onto prefabs and placed instances. EnsurePlacedFeast and ApplyFoodStats are the
 * shared steps that keep every copy consistent.
 */
using BepInEx.Configuration;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// The _registered flag gates ApplyRegisteredStats and TryEnsurePlacedFeast, so both do nothing
    /// until Register has added the piece.
    /// </summary>
    internal sealed class V120Dish : IFeastDish
    {
        private readonly V120Def _def;
        private bool _registered;
        private Sprite _icon;

        /// <summary>
        /// The EnableSteam entry is bound only when the def enables steam, so _steam can stay null.
        /// </summary>
        private ConfigEntry<float> _statMult;
        private ConfigEntry<string> _recipe;
        private ConfigEntry<int> _servings;
        private ConfigEntry<bool> _steam;

        public string Id => _def.Id;
        public string DisplayName => _def.DisplayName;

        internal V120Dish(V120Def def) { _def = def; }

        public bool ShouldRegister() { return true; }

        public void BindConfig(ConfigFile config)
        {
            _statMult = config.Bind(_def.ConfigSection + " - Food", "StatMultiplier", 1f,
                "Multiplier applied to this feast's health, stamina, eitr and regen. Restart required.");
            _recipe = config.Bind(_def.ConfigSection + " - Crafting", "Recipe", _def.DefaultRecipe,
                "Food Preparation Table ingredients as PrefabName:Amount pairs, comma-separated. Restart required.");
            _servings = config.Bind(_def.ConfigSection + " - Food", "Servings", _def.Servings,
                "Number of servings on a placed feast. Vanilla feasts use 10. Restart required.");
            if (_def.EnableSteam)
            {
                _steam = config.Bind(_def.ConfigSection + " - Visuals", "EnableSteam", true,
                    "Use vanilla fx_FoodSteam on this skillet while servings remain. Restart required.");
            }
        }

        /// <summary>
        /// Strips the leading '$' from the def's tokens to get the translation keys. The Sea-God's
        /// Favor status text is added only for dishes that carry that effect. The language variable
        /// is reset before the second call because it is passed by ref.
        /// </summary>
        public void AddLocalization(CustomLocalization loc)
        {
            string language = "English";
            loc.AddTranslation(ref language, new System.Collections.Generic.Dictionary<string, string>
            {
                { _def.TokenName.TrimStart('$'), _def.DisplayName },
                { _def.TokenDesc.TrimStart('$'), _def.Description },
            });
            if (_def.SeaGodsFavor)
            {
                language = "English";
                loc.AddTranslation(ref language, new System.Collections.Generic.Dictionary<string, string>
                {
                    { "se_seagodsfavor", "Sea-God's Favor" },
                    { "se_seagodsfavor_desc", "The sea asks less of you. Swim stamina use is reduced." },
                });
            }
        }

        /// <summary>
        /// Claims a feast only after registration and only when the GameObject name contains the
        /// piece prefab name as an ordinal substring. Unity names spawned instances as
        /// "&lt;prefab&gt;(Clone)", so a substring match also covers placed copies.
        /// </summary>
        public bool TryEnsurePlacedFeast(Feast feast)
        {
            if (!_registered || feast == null || feast.gameObject == null) return false;
            string name = feast.gameObject.name;
            if (name == null || name.IndexOf(_def.PiecePrefab, System.StringComparison.Ordinal) < 0) return false;
            EnsurePlacedFeast(feast);
            return true;
        }

        /// <summary>
        /// Order matters here. The item is added first so that the piece requirement can name the
        /// material prefab. The icon falls back to packageIcon when the embedded icon fails to
        /// load.
        /// </summary>
        public void Register(Sprite packageIcon)
        {
            if (!ShouldRegister()) return;
            _icon = V120LayoutBank.LoadIcon(_def.IconFile, _def.Id + "_Icon") ?? packageIcon;

            ItemConfig itemConfig = new ItemConfig
            {
                Name = _def.TokenName,
                Description = _def.TokenDesc,
                CraftingStation = CraftingStations.FoodPreparationTable,
                MinStationLevel = 1,
                Amount = 1,
                Weight = _def.Weight,
                StackSize = _def.Stack,
            };
            if (_icon != null) itemConfig.Icon = _icon;
            // Each parsed PrefabName:Amount pair becomes one crafting requirement at the Food
            // Preparation Table.
            foreach (RequirementConfig req in ParseRecipe(_recipe.Value)) itemConfig.AddRequirement(req);

            // Clones the vanilla Plains feast material item, then overwrites its food stats with
            // this dish's values.
            CustomItem customItem = new CustomItem(_def.MaterialPrefab, "FeastPlains_Material", itemConfig);
            ItemManager.Instance.AddItem(customItem);
            ApplyFoodStats(customItem.ItemDrop, _icon);

            PieceConfig pieceConfig = new PieceConfig
            {
                Name = _def.TokenName,
                Description = _def.TokenDesc,
                PieceTable = PieceTables.ServingTray,
                Category = PieceCategories.Feasts,
                AllowedInDungeons = false,
            };
            if (_icon != null) pieceConfig.Icon = _icon;
            // The piece costs exactly one of the material item, and that cost is refunded when the
            // piece is removed.
            pieceConfig.AddRequirement(_def.MaterialPrefab, 1, true);
            CustomPiece customPiece = new CustomPiece(_def.PiecePrefab, "FeastPlains", pieceConfig);
            PieceManager.Instance.AddPiece(customPiece);
            // This is set as soon as the piece is added, before the prefab checks below, so a
            // failed prefab lookup still leaves the dish marked as registered.
            _registered = true;

            GameObject piecePrefab = customPiece.PiecePrefab;
            if (piecePrefab == null) { Plugin.Log.LogError(_def.PiecePrefab + " piece prefab was not created."); return; }

            ItemDrop pieceItem = piecePrefab.GetComponent<ItemDrop>();
            if (pieceItem != null) ApplyFoodStats(pieceItem, _icon);

            Feast placed = piecePrefab.GetComponent<Feast>();
            // Adds a Feast component only if the cloned prefab lacks one. Servings are clamped to
            // at least 1, so a config value of 0 or less yields 1 serving.
            if (placed == null) placed = piecePrefab.AddComponent<Feast>();
            placed.m_eatStacks = Mathf.Max(1, _servings.Value);
            placed.m_foodItem = customItem.ItemDrop != null ? customItem.ItemDrop : pieceItem;

            // Copies the use distance and eat effect from the vanilla FeastPlains prefab. The
            // distance defaults to 4 when that prefab or its Feast component cannot be found.
            GameObject baseFeast = FeastHelpers.FindPrefab("FeastPlains");
            Feast baseComponent = baseFeast != null ? baseFeast.GetComponent<Feast>() : null;
            placed.m_useDistance = baseComponent != null ? baseComponent.m_useDistance : 4f;
            if (baseComponent != null && baseComponent.m_eatEffect != null) placed.m_eatEffect = baseComponent.m_eatEffect;

            // Steam stays on when the def enables it and the config entry is either unbound or set
            // to true.
            bool enableSteam = _def.EnableSteam && (_steam == null || _steam.Value);
            V120Composer.Compose(piecePrefab, placed, _def.LayoutId, enableSteam);
            EnsurePlacedFeast(placed);
            V120Composer.ComposeItemDrop(customItem.ItemPrefab != null ? customItem.ItemPrefab :
                (customItem.ItemDrop != null ? customItem.ItemDrop.gameObject : null), piecePrefab, _def.LayoutId);

            // Burn time is logged in minutes. For example, 3000 seconds is shown as 50.
            Plugin.Log.LogInfo(string.Format(
                "Registered {0}: {1:0}/{2:0}/{3:0} food, regen {4:0}, {5:0} min, {6} servings. Recipe: {7}",
                _def.PiecePrefab,
                customItem.ItemDrop.m_itemData.m_shared.m_food,
                customItem.ItemDrop.m_itemData.m_shared.m_foodStamina,
                customItem.ItemDrop.m_itemData.m_shared.m_foodEitr,
                customItem.ItemDrop.m_itemData.m_shared.m_foodRegen,
                customItem.ItemDrop.m_itemData.m_shared.m_foodBurnTime / 60f,
                placed.m_eatStacks,
                _recipe.Value));
        }

        /// <summary>
        /// Re-applies stats to the registered prefabs as currently found via FindPrefab, and then
        /// applies Sea-God's Favor to the material ItemDrop, the piece ItemDrop and the feast's
        /// food item when the def requests it.
        /// </summary>
        public void ApplyRegisteredStats()
        {
            if (!_registered) return;
            GameObject item = FeastHelpers.FindPrefab(_def.MaterialPrefab);
            ItemDrop itemDrop = item != null ? item.GetComponent<ItemDrop>() : null;
            ApplyFoodStats(itemDrop, _icon);

            GameObject piece = FeastHelpers.FindPrefab(_def.PiecePrefab);
            if (piece != null)
            {
                ApplyFoodStats(piece.GetComponent<ItemDrop>(), _icon);
                Feast feast = piece.GetComponent<Feast>();
                if (feast != null) EnsurePlacedFeast(feast);
            }
            if (!_def.SeaGodsFavor) return;
            SeaGodsFavor.Apply(itemDrop);
            if (piece != null)
            {
                SeaGodsFavor.Apply(piece.GetComponent<ItemDrop>());
                Feast feast = piece.GetComponent<Feast>();
                if (feast != null && feast.m_foodItem != null) SeaGodsFavor.Apply(feast.m_foodItem);
            }
        }

        /// <summary>
        /// Prefers the material prefab's ItemDrop as the food item and refreshes its stats.
        /// Otherwise it keeps the existing food item, or uses the feast's own ItemDrop if none is
        /// set. The item is then forced to Consumable and the serving count is reset from config.
        /// </summary>
        private void EnsurePlacedFeast(Feast feast)
        {
            if (feast == null) return;
            GameObject matPrefab = FeastHelpers.FindPrefab(_def.MaterialPrefab);
            ItemDrop itemDrop = matPrefab != null ? matPrefab.GetComponent<ItemDrop>() : null;
            if (itemDrop != null) { feast.m_foodItem = itemDrop; ApplyFoodStats(itemDrop, _icon); }
            else if (feast.m_foodItem == null) feast.m_foodItem = feast.GetComponent<ItemDrop>();
            if (feast.m_foodItem != null && feast.m_foodItem.m_itemData != null && feast.m_foodItem.m_itemData.m_shared != null)
                feast.m_foodItem.m_itemData.m_shared.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

            feast.m_eatStacks = Mathf.Max(1, _servings.Value);
            if (_def.SeaGodsFavor && feast.m_foodItem != null) SeaGodsFavor.Apply(feast.m_foodItem);
        }

        /// <summary>
        /// Scales health, stamina, eitr and regen by the multiplier, with negative multipliers
        /// clamped to 0. For example, Health 80 with a multiplier of 1.5 gives 120. Burn time,
        /// weight and stack size are never scaled. Any appended tooltip is cleared, and the icon
        /// list is replaced only when an icon is supplied.
        /// </summary>
        private void ApplyFoodStats(ItemDrop target, Sprite icon)
        {
            if (target == null || target.m_itemData == null || target.m_itemData.m_shared == null) return;
            ItemDrop.ItemData.SharedData shared = target.m_itemData.m_shared;
            float mult = _statMult != null ? Mathf.Max(0f, _statMult.Value) : 1f;
            shared.m_food = _def.Health * mult;
            shared.m_foodStamina = _def.Stamina * mult;
            shared.m_foodEitr = _def.Eitr * mult;
            shared.m_foodRegen = _def.Regen * mult;
            shared.m_foodBurnTime = _def.DurationSeconds;
            shared.m_weight = _def.Weight;
            shared.m_maxStackSize = _def.Stack;
            shared.m_itemType = ItemDrop.ItemData.ItemType.Consumable;
            if (shared.m_appendToolTip != null) shared.m_appendToolTip = null;
            shared.m_name = _def.TokenName;
            shared.m_description = _def.TokenDesc;
            if (icon != null) shared.m_icons = new Sprite[] { icon };
        }

        /// <summary>
        /// Splits on commas or semicolons and reads each entry as Name or Name:Amount. For example,
        /// "Bread:2; Honey" gives Bread x2 and Honey x1. An unparsable or non-positive amount
        /// becomes 1. An empty string, or one that yields no entries, falls back to the def's
        /// default recipe.
        /// </summary>
        private System.Collections.Generic.List<RequirementConfig> ParseRecipe(string recipe)
        {
            System.Collections.Generic.List<RequirementConfig> reqs = new System.Collections.Generic.List<RequirementConfig>();
            if (string.IsNullOrEmpty(recipe)) recipe = _def.DefaultRecipe;
            string[] pairs = recipe.Split(new char[] { ',', ';' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string raw in pairs)
            {
                string[] kv = raw.Trim().Split(':');
                if (kv.Length < 1 || string.IsNullOrEmpty(kv[0])) continue;
                int amount = 1;
                if (kv.Length > 1) int.TryParse(kv[1].Trim(), out amount);
                amount = Mathf.Max(1, amount);
                reqs.Add(new RequirementConfig { Item = kv[0].Trim(), Amount = amount });
            }
            if (reqs.Count == 0) return ParseRecipe(_def.DefaultRecipe);
            return reqs;
        }
    }
}

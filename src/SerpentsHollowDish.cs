/*
 * Builds the dish once and then keeps re-asserting it. Register creates the item and the piece and
 * fills the piece's Feast. ApplyRegisteredStats and TryEnsurePlacedFeast repeat the same stat and
 * serving setup on prefabs found by name and on placed copies. ApplyFoodStats overwrites every
 * food field from the constants and the config each time, so repeated calls give the same result.
 * _registered keeps the later paths idle until Register has made its registration calls.
 */
using System.Collections.Generic;
using BepInEx.Configuration;
using Jotunn.Configs;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Registers Serpent's Hollow: a food-table item cloned from FeastPlains_Material and a
    /// serving-tray piece cloned from FeastPlains, composed by SerpentsHollowVisuals. Config is
    /// read when Register runs, so changes need a restart.
    /// </summary>
    internal sealed class SerpentsHollowDish : IFeastDish
    {
        /// <summary>
        /// Any object name containing this string counts as a placed copy, the material prefab's
        /// own name included.
        /// </summary>
        public const string MaterialPrefab = "FeastSerpentBreadBowl_Material";
        public const string PiecePrefab = "FeastSerpentBreadBowl";
        /// <summary>
        /// Items and pieces keep the '$' on their tokens, while the localization keys drop it.
        /// </summary>
        public const string TokenName = "$item_feastserpentbreadbowl";
        public const string TokenDesc = "$item_feastserpentbreadbowl_desc";

        /// <summary>Stats at a multiplier of 1. 3000 seconds is 50 minutes.</summary>
        private const float Health = 45f;
        private const float Stamina = 45f;
        /// <summary>
        /// With zero eitr, the multiplier changes nothing for this value.
        /// </summary>
        private const float Eitr = 0f;
        private const float Regen = 3f;
        private const float DurationSeconds = 3000f;
        private const float Weight = 10f;
        private const int Stack = 5;

        /// <summary>
        /// Set right after the piece is added and before the prefab null check, so it is true even
        /// when that check fails.
        /// </summary>
        private bool _registered;
        /// <summary>
        /// Null when neither this dish's icon nor the package icon loaded; the clones then keep the
        /// icons they were cloned with.
        /// </summary>
        private Sprite _icon;

        public string Id => "SerpentsHollow";
        public string DisplayName => "Serpent's Hollow";

        public bool ShouldRegister() { return true; }

        public void BindConfig(ConfigFile config)
        {
            SerpentsHollowConfig.Bind(config);
        }

        public void AddLocalization(CustomLocalization loc)
        {
            loc.AddTranslation("English", new Dictionary<string, string>
            {
                { TokenName.TrimStart('$'), DisplayName },
                {
                    TokenDesc.TrimStart('$'),
                    "A hollowed bread bowl of serpent stew beside its pot, with rolls, jam-smeared " +
                    "slices and dishes of jam around the board. A feast for the whole hall."
                },
            });
        }

        /// <summary>
        /// Matches by ordinal substring so placed copies such as "Name(Clone)" are claimed.
        /// Returns false until Register has run.
        /// </summary>
        public bool TryEnsurePlacedFeast(Feast feast)
        {
            if (!_registered || feast == null) return false;
            string name = feast.gameObject.name;
            if (name == null || name.IndexOf(PiecePrefab, System.StringComparison.Ordinal) < 0) return false;
            EnsurePlacedFeast(feast);
            return true;
        }

        public void Register(Sprite packageIcon)
        {
            if (!ShouldRegister()) return;
            _icon = V120LayoutBank.LoadIcon("SerpentsHollow.icon.png", "SerpentsHollow_Icon") ?? packageIcon;

            ItemConfig itemConfig = new ItemConfig
            {
                Name = TokenName,
                Description = TokenDesc,
                CraftingStation = CraftingStations.FoodPreparationTable,
                MinStationLevel = 1,
                Amount = 1,
                Weight = Weight,
                StackSize = Stack,
            };
            if (_icon != null) itemConfig.Icon = _icon;
            // The configured recipe is parsed with the default as fallback, and each pair becomes
            // one requirement.
            foreach (RequirementConfig req in GrizzledPlatterDish.ParseRecipe(SerpentsHollowConfig.Recipe.Value, SerpentsHollowConfig.DefaultRecipe))
                itemConfig.AddRequirement(req);

            CustomItem customItem = new CustomItem(MaterialPrefab, "FeastPlains_Material", itemConfig);
            ItemManager.Instance.AddItem(customItem);
            // Stats go on the item at once, so the log at the end reads the final values.
            ApplyFoodStats(customItem.ItemDrop);

            PieceConfig pieceConfig = new PieceConfig
            {
                Name = TokenName,
                Description = TokenDesc,
                PieceTable = PieceTables.ServingTray,
                Category = PieceCategories.Feasts,
                AllowedInDungeons = false,
            };
            if (_icon != null) pieceConfig.Icon = _icon;
            // Costs one material per piece, which is refunded when the piece is removed.
            pieceConfig.AddRequirement(MaterialPrefab, 1, true);
            CustomPiece customPiece = new CustomPiece(PiecePrefab, "FeastPlains", pieceConfig);
            PieceManager.Instance.AddPiece(customPiece);
            _registered = true;

            GameObject piecePrefab = customPiece.PiecePrefab;
            // Only a log and an early return guard this case; the item stays registered without
            // visuals.
            if (piecePrefab == null) { Plugin.Log.LogError(PiecePrefab + " piece prefab was not created."); return; }

            ItemDrop pieceItem = piecePrefab.GetComponent<ItemDrop>();
            // The piece's own ItemDrop, inherited from the clone source, gets the same stats
            // because it is the fallback food item.
            ApplyFoodStats(pieceItem);

            Feast placed = piecePrefab.GetComponent<Feast>();
            if (placed == null) placed = piecePrefab.AddComponent<Feast>();
            // The material item wins; the piece's ItemDrop is used only when the clone produced
            // none.
            placed.m_foodItem = customItem.ItemDrop != null ? customItem.ItemDrop : pieceItem;

            // EnsurePlacedFeast runs after composing, so its collider step acts on the composed
            // hierarchy.
            SerpentsHollowVisuals.Compose(piecePrefab, placed);
            EnsurePlacedFeast(placed);
            SerpentsHollowVisuals.ComposeItemDrop(customItem.ItemPrefab, piecePrefab);

            // With a multiplier of 1 this logs 45/45/0 food, regen 3, 50 min; string.Format here
            // uses the current culture.
            Plugin.Log.LogInfo(string.Format(
                "Registered {0}: {1:0}/{2:0}/{3:0} food, regen {4:0}, {5:0} min, {6} servings. Recipe: {7}",
                PiecePrefab,
                customItem.ItemDrop.m_itemData.m_shared.m_food,
                customItem.ItemDrop.m_itemData.m_shared.m_foodStamina,
                customItem.ItemDrop.m_itemData.m_shared.m_foodEitr,
                customItem.ItemDrop.m_itemData.m_shared.m_foodRegen,
                customItem.ItemDrop.m_itemData.m_shared.m_foodBurnTime / 60f,
                placed.m_eatStacks,
                SerpentsHollowConfig.Recipe.Value));
        }

        /// <summary>Re-applies stats to the material and piece prefabs looked up by name.</summary>
        public void ApplyRegisteredStats()
        {
            if (!_registered) return;
            // A missing material prefab hands ApplyFoodStats a null, which it ignores.
            GameObject item = FeastHelpers.FindPrefab(MaterialPrefab);
            ApplyFoodStats(item != null ? item.GetComponent<ItemDrop>() : null);

            GameObject piece = FeastHelpers.FindPrefab(PiecePrefab);
            if (piece == null) return;
            ApplyFoodStats(piece.GetComponent<ItemDrop>());
            Feast feast = piece.GetComponent<Feast>();
            // The prefab's Feast gets the same item and servings as placed copies.
            if (feast != null) EnsurePlacedFeast(feast);
        }

        /// <summary>
        /// Points the feast at the material prefab, forces Consumable, sets the servings (at least
        /// one) and the interact collider.
        /// </summary>
        private void EnsurePlacedFeast(Feast feast)
        {
            // Looked up on every call, so a feast always points at the registered material
            // whenever that prefab can be found.
            GameObject matPrefab = FeastHelpers.FindPrefab(MaterialPrefab);
            ItemDrop itemDrop = matPrefab != null ? matPrefab.GetComponent<ItemDrop>() : null;
            // If the material prefab is found, the feast points at it and its stats are
            // re-applied. Otherwise any item already set is kept, or else the feast's own ItemDrop
            // is used, which may still be null.
            if (itemDrop != null) { feast.m_foodItem = itemDrop; ApplyFoodStats(itemDrop); }
            else if (feast.m_foodItem == null) feast.m_foodItem = feast.GetComponent<ItemDrop>();
            if (feast.m_foodItem != null && feast.m_foodItem.m_itemData != null && feast.m_foodItem.m_itemData.m_shared != null)
                feast.m_foodItem.m_itemData.m_shared.m_itemType = ItemDrop.ItemData.ItemType.Consumable;

            // A setting of 0 or any negative value gives 1 serving; 10 stays 10.
            feast.m_eatStacks = Mathf.Max(1, SerpentsHollowConfig.Servings.Value);
            GrizzledPlatterDish.EnsureInteractCollider(feast.gameObject);
        }

        /// <summary>
        /// Only food values are scaled, and a negative multiplier counts as 0.
        /// </summary>
        private void ApplyFoodStats(ItemDrop target)
        {
            if (target == null || target.m_itemData == null || target.m_itemData.m_shared == null) return;
            ItemDrop.ItemData.SharedData shared = target.m_itemData.m_shared;
            // For example, a multiplier of 1.5 gives 67.5 health, 67.5 stamina, 0 eitr and 4.5
            // regen, while burn time, weight and stack size stay fixed.
            float mult = Mathf.Max(0f, SerpentsHollowConfig.StatMultiplier.Value);
            shared.m_food = Health * mult;
            shared.m_foodStamina = Stamina * mult;
            shared.m_foodEitr = Eitr * mult;
            shared.m_foodRegen = Regen * mult;
            shared.m_foodBurnTime = DurationSeconds;
            shared.m_weight = Weight;
            shared.m_maxStackSize = Stack;
            shared.m_itemType = ItemDrop.ItemData.ItemType.Consumable;
            // Clears whatever tooltip addition the clone source carried.
            shared.m_appendToolTip = null;
            shared.m_name = TokenName;
            shared.m_description = TokenDesc;
            // Without an icon, the existing icons are left unchanged.
            if (_icon != null) shared.m_icons = new Sprite[] { _icon };
        }
    }
}

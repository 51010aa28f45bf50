// Stand-in for the mod library's (Jotunn's) custom item: a renamed copy of one of the game's item
// prefabs with the config's names, description, icon, weight and stack size, and its recipe.
using Jotunn.Configs;
using Jotunn.Managers;
using UnityEngine;

namespace Jotunn.Entities
{
    public class CustomItem
    {
        public GameObject ItemPrefab { get; }
        public ItemDrop ItemDrop { get; }
        /// <summary>Null when the config has no requirements.</summary>
        public CustomRecipe Recipe { get; }

        public CustomItem(string name, string basePrefabName, ItemConfig itemConfig)
        {
            ItemPrefab = PrefabManager.Instance.CloneBase(name, basePrefabName);
            if (ItemPrefab == null) return;
            ItemDrop = ItemPrefab.GetComponent<ItemDrop>();
            if (ItemDrop != null)
            {
                ItemDrop.ItemData.SharedData shared = ItemDrop.m_itemData.m_shared;
                if (itemConfig.Name != null) shared.m_name = itemConfig.Name;
                if (itemConfig.Description != null) shared.m_description = itemConfig.Description;
                if (itemConfig.Icon != null) shared.m_icons = new[] { itemConfig.Icon };
                if (itemConfig.Weight.HasValue) shared.m_weight = itemConfig.Weight.Value;
                if (itemConfig.StackSize.HasValue) shared.m_maxStackSize = itemConfig.StackSize.Value;
            }
            RequirementConfig[] requirements = itemConfig.Requirements;
            if (requirements.Length > 0)
                Recipe = new CustomRecipe("Recipe_" + name, ItemDrop, itemConfig.CraftingStation,
                    itemConfig.MinStationLevel, itemConfig.Amount, requirements);
        }
    }

    /// <summary>What crafts an item: where, from what, and how many it makes.</summary>
    public class CustomRecipe
    {
        public string Name { get; }
        public ItemDrop Item { get; }
        public string CraftingStation { get; }
        public int MinStationLevel { get; }
        public int Amount { get; }
        public RequirementConfig[] Requirements { get; }

        public CustomRecipe(string name, ItemDrop item, string craftingStation, int minStationLevel, int amount, RequirementConfig[] requirements)
        {
            Name = name;
            Item = item;
            CraftingStation = craftingStation;
            MinStationLevel = minStationLevel;
            Amount = amount;
            Requirements = requirements;
        }
    }
}

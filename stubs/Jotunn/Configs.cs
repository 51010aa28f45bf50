// Stand-in for the mod library's (Jotunn's) configs: what a custom item or piece is made from,
// its requirements, and the names of the crafting station, piece table and category.
using System.Collections.Generic;
using UnityEngine;

namespace Jotunn.Configs
{
    public class RequirementConfig
    {
        public string Item { get; set; }
        public int Amount { get; set; } = 1;
        public bool Recover { get; set; }
    }

    public class ItemConfig
    {
        private readonly List<RequirementConfig> _requirements = new List<RequirementConfig>();

        public string Name { get; set; }
        public string Description { get; set; }
        public string CraftingStation { get; set; }
        public int MinStationLevel { get; set; } = 1;
        public int Amount { get; set; } = 1;
        public float? Weight { get; set; }
        public int? StackSize { get; set; }
        public Sprite Icon { get; set; }
        /// <summary>
        /// Here, as in PieceConfig, Requirements is a read-only copy of the added list; in Jotunn
        /// it is a settable array.
        /// </summary>
        public RequirementConfig[] Requirements => _requirements.ToArray();

        public void AddRequirement(RequirementConfig requirement)
        {
            _requirements.Add(requirement);
        }
    }

    public class PieceConfig
    {
        private readonly List<RequirementConfig> _requirements = new List<RequirementConfig>();

        public string Name { get; set; }
        public string Description { get; set; }
        public string PieceTable { get; set; }
        public string Category { get; set; }
        public bool AllowedInDungeons { get; set; }
        public Sprite Icon { get; set; }
        public RequirementConfig[] Requirements => _requirements.ToArray();

        public void AddRequirement(string item, int amount, bool recover)
        {
            _requirements.Add(new RequirementConfig { Item = item, Amount = amount, Recover = recover });
        }
    }

    public static class CraftingStations
    {
        public const string FoodPreparationTable = "FoodPreparationTable";
    }

    public static class PieceTables
    {
        public const string ServingTray = "ServingTray";
    }

    public static class PieceCategories
    {
        public const string Feasts = "Feasts";
    }
}

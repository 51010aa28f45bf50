/*
 * Binds the dish's BepInEx settings (stat multiplier, recipe string, servings and steam toggle)
 * into static entries that the rest of the mod reads. The fields stay null until Bind runs, so
 * Bind must be called before anything reads them. A stored recipe that exactly matches either
 * legacy string is replaced with the current default.
 */
using BepInEx.Configuration;

namespace MelleRia
{
    internal static class GrizzledPlatterConfig
    {
        /// <summary>
        /// The two legacy strings are used only for the comparison in Bind; nothing parses them as
        /// recipes.
        /// </summary>
        internal const string LegacyDefaultRecipeV1 =
            "PulledBear:3,Carrot:4,QueensJam:2,SpiceForests:1";
        internal const string LegacyDefaultRecipeV2 =
            "PulledBear:3,Carrot:4,Turnip:3,Raspberry:4,SpiceForests:1";
        internal const string DefaultRecipe =
            "PulledBear:3,Carrot:4,Turnip:3,Thistle:1,SpiceForests:1";

        internal static ConfigEntry<float> StatMultiplier;
        internal static ConfigEntry<string> Recipe;
        internal static ConfigEntry<bool> EnableSteam;
        internal static ConfigEntry<int> Servings;

        /// <summary>
        /// Each entry is bound under its section and key with a default, so a missing or new config
        /// file receives the defaults shown.
        /// </summary>
        internal static void Bind(ConfigFile config)
        {
            StatMultiplier = config.Bind(
                "GrizzledPlatter - Food",
                "StatMultiplier",
                1.0f,
                "Multiplier applied to Swamp Dweller's Delight health, stamina, eitr and regen. " +
                "1.0 matches vanilla Swamp Dweller's Delight (35 / 35 / 0 / 3, 50 minutes, 10 servings). " +
                "Restart required.");

            Recipe = config.Bind(
                "GrizzledPlatter - Crafting",
                "Recipe",
                DefaultRecipe,
                "Food Preparation Table ingredients as PrefabName:Amount pairs, comma-separated. " +
                "Default is 3 Pulled Bear, 4 Carrot, 3 Turnip, 1 Thistle, 1 Woodland Herb Blend. " +
                "Restart required.");

            // The comparison is exact and case-sensitive, so any user edit, even a changed space,
            // keeps the user's value; only an untouched legacy default is rewritten.
            if (Recipe.Value == LegacyDefaultRecipeV1 || Recipe.Value == LegacyDefaultRecipeV2)
                Recipe.Value = DefaultRecipe;

            Servings = config.Bind(
                "GrizzledPlatter - Food",
                "Servings",
                10,
                "Number of servings on a placed feast. Vanilla feasts use 10. Restart required.");

            EnableSteam = config.Bind(
                "GrizzledPlatter - Visuals",
                "EnableSteam",
                true,
                "Use the same fx_FoodSteam the vanilla feasts use, visible while at least one serving remains. " +
                "Restart required.");
        }
    }
}

/*
 * Holds Serpent's Hollow's four settings as static entries, bound from the plugin's config file by
 * Bind. Every field stays null until Bind runs, so the dish must not read them earlier.
 */
using BepInEx.Configuration;

namespace MelleRia
{
    internal static class SerpentsHollowConfig
    {
        /// <summary>
        /// Parsed as PrefabName:Amount pairs, and also handed to the parser as the fallback recipe.
        /// </summary>
        internal const string DefaultRecipe =
            "SerpentStew:2,Bread:3,QueensJam:2";

        /// <summary>
        /// The dish clamps a negative value to 0, so -1 gives zero health, stamina, eitr and regen.
        /// </summary>
        internal static ConfigEntry<float> StatMultiplier;
        internal static ConfigEntry<string> Recipe;
        internal static ConfigEntry<bool> EnableSteam;
        /// <summary>
        /// The dish clamps this to at least 1 serving.
        /// </summary>
        internal static ConfigEntry<int> Servings;

        internal static void Bind(ConfigFile config)
        {
            // Every value here is read once, at registration, which is why each description says a
            // restart is required.
            StatMultiplier = config.Bind(
                "SerpentsHollow - Food",
                "StatMultiplier",
                1.0f,
                "Multiplier applied to Serpent's Hollow health, stamina, eitr and regen. Restart required.");

            Recipe = config.Bind(
                "SerpentsHollow - Crafting",
                "Recipe",
                DefaultRecipe,
                "Food Preparation Table ingredients as PrefabName:Amount pairs, comma-separated. " +
                "Default is 2 Serpent Stew, 3 Bread, 2 Queens Jam. Restart required.");

            Servings = config.Bind(
                "SerpentsHollow - Food",
                "Servings",
                10,
                "Number of servings on a placed feast. Vanilla feasts use 10. Restart required.");

            EnableSteam = config.Bind(
                "SerpentsHollow - Visuals",
                "EnableSteam",
                true,
                "Steam over the pot and the filled bowl while servings remain. Restart required.");
        }
    }
}

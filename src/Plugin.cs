/*
 * Awake builds the dish list, binds each dish's settings and English texts, hooks two library
 * events and applies every Harmony patch in the assembly. When the game's prefabs become
 * available, every dish registers once with the shared package icon, and each time items are
 * registered every dish re-applies its stats. Dishes, Log and the localization are static and
 * filled in Awake, so nothing else may use them before it runs.
 */
using System.Collections.Generic;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using Jotunn.Entities;
using Jotunn.Managers;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Binds every dish's settings, adds their texts, registers them once the game's prefabs are
    /// available, re-applies their stats once items are registered, and patches Feast.Start.
    /// </summary>
    [BepInPlugin(PluginGUID, PluginName, PluginVersion)]
    internal sealed class Plugin : BaseUnityPlugin
    {
        public const string PluginGUID = "MelleRia.Feasts";
        public const string PluginName = "Feasts";
        public const string PluginVersion = "1.2.0";

        internal static ManualLogSource Log;

        /// <summary>Grizzled Platter, Serpent's Hollow, then the V120Catalog dishes.</summary>
        internal static IFeastDish[] Dishes;

        private static CustomLocalization _localization;

        private void Awake()
        {
            Log = Logger;
            // Dishes register and log in this order.
            var dishes = new List<IFeastDish> { new GrizzledPlatterDish(), new SerpentsHollowDish() };
            dishes.AddRange(V120Catalog.CreateDishes());
            Dishes = dishes.ToArray();

            _localization = LocalizationManager.Instance.GetLocalization();
            foreach (IFeastDish dish in Dishes)
            {
                // Settings are bound before any registration, so Register reads the saved values
                // rather than defaults.
                dish.BindConfig(Config);
                dish.AddLocalization(_localization);
            }

            PrefabManager.OnVanillaPrefabsAvailable += RegisterDishes;
            ItemManager.OnItemsRegistered += ApplyRegisteredStats;
            new Harmony(PluginGUID).PatchAll(typeof(Plugin).Assembly);
            Log.LogInfo(PluginName + " " + PluginVersion + " loaded with " + Dishes.Length + " dishes.");
        }

        /// <summary>Runs once: the handler is removed before the dishes register.</summary>
        private static void RegisterDishes()
        {
            PrefabManager.OnVanillaPrefabsAvailable -= RegisterDishes;
            // Loaded once here and handed to every dish as a shared fallback icon.
            Sprite packageIcon = V120LayoutBank.LoadIcon("PackageIcon.png", "Feasts_Icon");
            foreach (IFeastDish dish in Dishes)
            {
                Log.LogInfo("Registering " + dish.DisplayName + " (" + dish.Id + ").");
                dish.Register(packageIcon);
            }
        }

        /// <summary>
        /// This handler is never unsubscribed, so it runs every time items are registered.
        /// </summary>
        private static void ApplyRegisteredStats()
        {
            foreach (IFeastDish dish in Dishes) dish.ApplyRegisteredStats();
        }

        internal static void RegisterEnglishToken(string key, string value)
        {
            _localization.AddTranslation("English", new Dictionary<string, string> { { key, value } });
        }
    }
}

/*
 * Helpers to check whether a BepInEx plugin or an assembly is loaded and to look up prefabs, plus
 * a Harmony postfix on Feast.Start that offers each new feast to the registered dishes in turn.
 */
using System;
using HarmonyLib;
using UnityEngine;
using BepInEx.Bootstrap;

namespace MelleRia
{
    internal static class FeastHelpers
    {
        /// <summary>
        /// Returns false when the GUID is null or empty, or when the chainloader has no plugin
        /// table yet.
        /// </summary>
        internal static bool IsPluginLoaded(string guid)
        {
            if (string.IsNullOrEmpty(guid) || Chainloader.PluginInfos == null) return false;
            return Chainloader.PluginInfos.ContainsKey(guid);
        }

        internal static bool IsAssemblyLoaded(string assemblyName)
        {
            if (string.IsNullOrEmpty(assemblyName)) return false;
            // Compares simple assembly names without regard to case; an assembly that throws while
            // being inspected is skipped so the scan can continue.
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                try
                {
                    if (string.Equals(assembly.GetName().Name, assemblyName, StringComparison.OrdinalIgnoreCase)) return true;
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Checks Jotunn's prefab registry first and falls back to ZNetScene, returning null if
        /// neither is available or has the name.
        /// </summary>
        internal static GameObject FindPrefab(string name)
        {
            GameObject prefab = Jotunn.Managers.PrefabManager.Instance.GetPrefab(name);
            if (prefab != null) return prefab;
            if (ZNetScene.instance != null) return ZNetScene.instance.GetPrefab(name);
            return null;
        }
    }

    [HarmonyPatch(typeof(Feast), "Start")]
    internal static class FeastStartPatch
    {
        /// <summary>
        /// Stops at the first dish whose TryEnsurePlacedFeast returns true, so at most one dish
        /// configures a given feast.
        /// </summary>
        private static void Postfix(Feast __instance)
        {
            if (__instance == null || Plugin.Dishes == null) return;
            foreach (IFeastDish dish in Plugin.Dishes)
            {
                if (dish != null && dish.TryEnsurePlacedFeast(__instance)) return;
            }
        }
    }
}

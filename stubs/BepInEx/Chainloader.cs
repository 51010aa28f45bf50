// Stand-in for the mod loader's (BepInEx's) Chainloader: starts plugin classes the way the loader
// does and keeps the record of the started plugins by GUID.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new Dictionary<string, PluginInfo>();

        private static GameObject _manager;

        /// <summary>
        /// For the host: puts the .cfg files in configDirectory and starts each plugin type on the
        /// loader's object (its Awake runs there). A type without BepInPlugin, or with a GUID
        /// already started, is skipped with an error.
        /// </summary>
        public static void Start(string configDirectory, params Type[] pluginTypes)
        {
            Directory.CreateDirectory(configDirectory);
            Paths.ConfigPath = configDirectory;
            if (_manager == null)
            {
                _manager = new GameObject("BepInEx_Manager");
                UnityEngine.Object.DontDestroyOnLoad(_manager);
            }
            foreach (Type type in pluginTypes)
            {
                BepInPlugin metadata = type.GetCustomAttribute<BepInPlugin>();
                if (metadata == null || PluginInfos.ContainsKey(metadata.GUID))
                {
                    Console.Error.WriteLine("[Error  :BepInEx] Skipping " + type.FullName + ": no BepInPlugin attribute or a duplicate GUID.");
                    continue;
                }
                PluginInfo info = new PluginInfo { Metadata = metadata };
                PluginInfos[metadata.GUID] = info;
                info.Instance = (BaseUnityPlugin)_manager.AddComponent(type);
            }
        }
    }
}

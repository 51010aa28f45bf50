// Stand-in for the mod loader's (BepInEx's) plugin base: the BepInPlugin attribute, the plugin
// component with its Logger and Config, the record of a started plugin and the config folder.
using System;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public Version Version { get; }

        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
            Version = new Version(version);
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        private ManualLogSource _logger;
        private ConfigFile _config;

        private BepInPlugin Metadata => GetType().GetCustomAttribute<BepInPlugin>();

        /// <summary>A log source named after the plugin.</summary>
        protected ManualLogSource Logger => _logger ??= new ManualLogSource(Metadata.Name);

        /// <summary>The plugin's settings, in &lt;config folder&gt;/&lt;GUID&gt;.cfg.</summary>
        public ConfigFile Config => _config ??= new ConfigFile(Path.Combine(Paths.ConfigPath, Metadata.GUID + ".cfg"), true);
    }

    public class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; }
        public BaseUnityPlugin Instance { get; internal set; }
    }

    public static class Paths
    {
        /// <summary>The folder of the plugins' .cfg files; Chainloader.Start sets it.</summary>
        public static string ConfigPath { get; internal set; } = Path.Combine(Environment.CurrentDirectory, "config");
    }
}

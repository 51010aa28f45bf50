// Stand-in for the mod library's (Jotunn's) helpers: its own log source and a component helper.
using BepInEx.Logging;
using UnityEngine;

namespace Jotunn.Utils
{
    internal static class JotunnLog
    {
        internal static readonly ManualLogSource Source = new ManualLogSource("Jotunn");
    }
}

namespace Jotunn.Extensions
{
    internal static class GameObjectExtension
    {
        internal static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T component = go.GetComponent<T>();
            return component != null ? component : go.AddComponent<T>();
        }
    }
}

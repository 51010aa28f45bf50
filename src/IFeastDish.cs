using BepInEx.Configuration;
using Jotunn.Entities;
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// One feast of the pack. The plugin binds, localizes, registers and re-applies every dish in
    /// Plugin.Dishes order, and FeastStartPatch offers each started feast to them in that order.
    /// </summary>
    internal interface IFeastDish
    {
        string Id { get; }
        string DisplayName { get; }
        bool ShouldRegister();
        void BindConfig(ConfigFile config);
        void AddLocalization(CustomLocalization loc);
        bool TryEnsurePlacedFeast(Feast feast);
        void Register(Sprite icon);
        void ApplyRegisteredStats();
    }
}

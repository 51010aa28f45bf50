// Stand-in for the mod library's (Jotunn's) managers: prefab lookup, custom items and pieces,
// localization, and the two moments a mod waits for (the game's prefabs are available; items are
// registered), which the host raises.
using System;
using System.Collections.Generic;
using Jotunn.Entities;
using Jotunn.Utils;
using UnityEngine;

namespace Jotunn.Managers
{
    public class PrefabManager
    {
        public static PrefabManager Instance { get; } = new PrefabManager();

        public static event Action OnVanillaPrefabsAvailable;

        /// <summary>For the host: the game's prefabs are loaded.</summary>
        public static void RaiseVanillaPrefabsAvailable()
        {
            OnVanillaPrefabsAvailable?.Invoke();
        }

        /// <summary>The mod's custom items and pieces first, then the game's prefabs; null if none.</summary>
        public GameObject GetPrefab(string name)
        {
            foreach (CustomItem item in ItemManager.Instance.Items)
                if (item.ItemPrefab != null && item.ItemPrefab.name == name) return item.ItemPrefab;
            foreach (CustomPiece piece in PieceManager.Instance.Pieces)
                if (piece.PiecePrefab != null && piece.PiecePrefab.name == name) return piece.PiecePrefab;
            GameObject prefab = ZNetScene.instance != null ? ZNetScene.instance.GetPrefab(name) : null;
            if (prefab == null && ObjectDB.instance != null) prefab = ObjectDB.instance.GetItemPrefab(name);
            return prefab;
        }

        /// <summary>
        /// A copy of the game prefab named basePrefabName, renamed to name, for a custom item or
        /// piece; null, with an error, when there is no such prefab.
        /// </summary>
        internal GameObject CloneBase(string name, string basePrefabName)
        {
            GameObject basePrefab = GetPrefab(basePrefabName);
            if (basePrefab == null)
            {
                JotunnLog.Source.LogError("Base prefab " + basePrefabName + " for " + name + " not found.");
                return null;
            }
            GameObject copy = UnityEngine.Object.Instantiate(basePrefab);
            copy.name = name;
            UnityEngine.Object.DontDestroyOnLoad(copy);
            return copy;
        }
    }

    public class ItemManager
    {
        public static ItemManager Instance { get; } = new ItemManager();

        public static event Action OnItemsRegistered;

        public List<CustomItem> Items { get; } = new List<CustomItem>();

        public bool AddItem(CustomItem customItem)
        {
            if (customItem.ItemPrefab == null || Items.Exists(i => i.ItemPrefab.name == customItem.ItemPrefab.name))
            {
                JotunnLog.Source.LogWarning("Item not added: no prefab, or one of that name was already added.");
                return false;
            }
            Items.Add(customItem);
            return true;
        }

        /// <summary>
        /// For the host: registers the custom items' prefabs in ObjectDB and ZNetScene and the
        /// custom pieces' prefabs in ZNetScene, then raises OnItemsRegistered.
        /// </summary>
        public static void RaiseItemsRegistered()
        {
            foreach (CustomItem item in Instance.Items)
            {
                Register(ObjectDB.instance != null ? ObjectDB.instance.m_items : null, item.ItemPrefab);
                Register(ZNetScene.instance != null ? ZNetScene.instance.m_prefabs : null, item.ItemPrefab);
            }
            foreach (CustomPiece piece in PieceManager.Instance.Pieces)
                Register(ZNetScene.instance != null ? ZNetScene.instance.m_prefabs : null, piece.PiecePrefab);
            OnItemsRegistered?.Invoke();
        }

        private static void Register(List<GameObject> list, GameObject prefab)
        {
            if (list != null && !list.Contains(prefab)) list.Add(prefab);
        }
    }

    public class PieceManager
    {
        public static PieceManager Instance { get; } = new PieceManager();

        public List<CustomPiece> Pieces { get; } = new List<CustomPiece>();

        public bool AddPiece(CustomPiece customPiece)
        {
            if (customPiece.PiecePrefab == null || Pieces.Exists(p => p.PiecePrefab.name == customPiece.PiecePrefab.name))
            {
                JotunnLog.Source.LogWarning("Piece not added: no prefab, or one of that name was already added.");
                return false;
            }
            Pieces.Add(customPiece);
            return true;
        }
    }

    public class LocalizationManager
    {
        public static LocalizationManager Instance { get; } = new LocalizationManager();

        private readonly CustomLocalization _localization = new CustomLocalization();

        public CustomLocalization GetLocalization()
        {
            return _localization;
        }

        /// <summary>The English text of a token such as "$item_x", or the word itself when it has none.</summary>
        public string TryTranslate(string word)
        {
            return _localization.TryTranslate("English", word.TrimStart('$'), out string text) ? text : word;
        }
    }
}

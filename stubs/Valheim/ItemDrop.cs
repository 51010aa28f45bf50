// Stand-in for the game's (Valheim's) ItemDrop: an item prefab's component holding its item data.
// ItemData and SharedData are plain serializable classes, so copying the prefab copies them too.
using System;
using UnityEngine;

public class ItemDrop : MonoBehaviour
{
    [Serializable]
    public class ItemData
    {
        public enum ItemType
        {
            None,
            Material,
            Consumable
        }

        [Serializable]
        public class SharedData
        {
            public string m_name = "";
            public string m_description = "";
            public Sprite[] m_icons = new Sprite[0];
            public ItemType m_itemType = ItemType.Material;
            public float m_weight = 1f;
            public int m_maxStackSize = 1;
            public float m_food;
            public float m_foodStamina;
            public float m_foodEitr;
            public float m_foodRegen;
            public float m_foodBurnTime;
            public StatusEffect m_consumeStatusEffect;
            public ItemDrop m_appendToolTip;
        }

        public SharedData m_shared = new SharedData();
        public int m_stack = 1;
    }

    public ItemData m_itemData = new ItemData();
}

// Stand-in for the game's (Valheim's) ObjectDB: the item prefabs and the status effects.
using System.Collections.Generic;
using UnityEngine;

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<GameObject> m_items = new List<GameObject>();
    public List<StatusEffect> m_StatusEffects = new List<StatusEffect>();

    private void Awake()
    {
        instance = this;
    }

    public GameObject GetItemPrefab(string name)
    {
        foreach (GameObject item in m_items)
        {
            if (item != null && item.name == name) return item;
        }
        return null;
    }

    /// <summary>The effect whose name has this GetStableHashCode, or null.</summary>
    public StatusEffect GetStatusEffect(int nameHash)
    {
        foreach (StatusEffect effect in m_StatusEffects)
        {
            if (effect != null && effect.NameHash() == nameHash) return effect;
        }
        return null;
    }
}

// Stand-in for the game's (Valheim's) Feast: a placed dish eaten serving by serving, whose levels
// show or hide parts of its model as the servings run down.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Feast : MonoBehaviour
{
    /// <summary>
    /// m_onAboveEquals shows while the fill is at or above m_threshold; m_onBelow shows while the
    /// fill is at or above m_thresholdBelowMax and below m_threshold.
    /// </summary>
    [Serializable]
    public class FeastLevel
    {
        public GameObject m_onAboveEquals;
        public GameObject m_onBelow;
        public float m_threshold;
        public float m_thresholdBelowMax;
    }

    public ItemDrop m_foodItem;
    public int m_eatStacks = 10;
    public float m_useDistance = 3f;
    public EffectList m_eatEffect = new EffectList();
    public List<FeastLevel> m_feastParts = new List<FeastLevel>();

    private int m_stack;

    private void Start()
    {
        m_stack = m_eatStacks;
        UpdateVisual();
    }

    /// <summary>Servings left on this feast.</summary>
    public int GetStackSize()
    {
        return m_stack;
    }

    /// <summary>Eats one serving and updates the levels; false when none is left.</summary>
    public bool TryEat()
    {
        if (m_stack <= 0) return false;
        m_stack--;
        UpdateVisual();
        return true;
    }

    public void UpdateVisual()
    {
        float fill = m_eatStacks > 0 ? (float)m_stack / m_eatStacks : 0f;
        foreach (FeastLevel level in m_feastParts)
        {
            if (level == null) continue;
            if (level.m_onAboveEquals != null) level.m_onAboveEquals.SetActive(fill >= level.m_threshold);
            if (level.m_onBelow != null)
                level.m_onBelow.SetActive(fill >= level.m_thresholdBelowMax && fill < level.m_threshold);
        }
    }
}

// Stand-in for the game's (Valheim's) StatusEffect and its stats effect SE_Stats, such as the one
// the swimmer mead grants.
using UnityEngine;

public class StatusEffect : ScriptableObject
{
    public string m_name = "";
    public string m_tooltip = "";
    public float m_ttl;

    public int NameHash()
    {
        return name.GetStableHashCode();
    }
}

public class SE_Stats : StatusEffect
{
    public float m_speedModifier;
    public float m_swimStaminaUseModifier;
}

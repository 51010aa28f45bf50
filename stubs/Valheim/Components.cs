// Stand-ins for the game's (Valheim's) smaller components and types that the mod names: Piece
// (what the build menu shows), ZNetView, WearNTear, Floating, FloatingTerrain and EffectList.
using System;
using UnityEngine;

public class Piece : MonoBehaviour
{
    public string m_name = "";
    public string m_description = "";
    public Sprite m_icon;
    public bool m_allowedInDungeons;
}

public class ZNetView : MonoBehaviour
{
}

public class WearNTear : MonoBehaviour
{
}

public class Floating : MonoBehaviour
{
}

public class FloatingTerrain : MonoBehaviour
{
}

[Serializable]
public class EffectList
{
}

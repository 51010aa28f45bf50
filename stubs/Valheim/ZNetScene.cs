// Stand-in for the game's (Valheim's) ZNetScene: the registry of the prefabs that can be placed or
// spawned in the world, looked up by name.
using System.Collections.Generic;
using UnityEngine;

public class ZNetScene : MonoBehaviour
{
    public static ZNetScene instance;

    public List<GameObject> m_prefabs = new List<GameObject>();

    private void Awake()
    {
        instance = this;
    }

    public GameObject GetPrefab(string name)
    {
        foreach (GameObject prefab in m_prefabs)
        {
            if (prefab != null && prefab.name == name) return prefab;
        }
        return null;
    }
}

// Stand-in for the game's loaded world (Valheim's ZNetScene and ObjectDB as the game fills them):
// Build() makes the prefabs the mod reads or clones, the four feasts with their items and the
// foods it borrows meshes and materials from, as plain boxes with single-colour materials.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Build fills the two static registries through the helpers, so it must run before anything reads
/// them. Item adds each item to both the ObjectDB item list and the scene prefabs, while feast
/// pieces go only to the scene. Each feast's material item points back to its piece through
/// m_appendToolTip, and the mead item gets the swimmer effect. Model gives each part a box mesh and
/// a material whose 4x4 texture holds one colour. With 10 servings and a threshold of 0.1, a
/// feast's "full" model and steam stay shown down to the last serving (1/10 = 0.1) and hide only at
/// 0.
/// </summary>
public static class StandInGame
{
    private static ZNetScene _scene;
    private static ObjectDB _db;

    /// <summary>Creates ZNetScene.instance and ObjectDB.instance and fills them.</summary>
    public static void Build()
    {
        _scene = new GameObject("_NetScene").AddComponent<ZNetScene>();
        _db = new GameObject("_ObjectDB").AddComponent<ObjectDB>();

        SE_Stats swimmer = ScriptableObject.CreateInstance<SE_Stats>();
        swimmer.name = "Potion_swimmer";
        swimmer.m_name = "$se_potion_swimmer";
        swimmer.m_tooltip = "$se_potion_swimmer_desc";
        swimmer.m_ttl = 600f;
        swimmer.m_speedModifier = 0.2f;
        swimmer.m_swimStaminaUseModifier = -0.8f;
        _db.m_StatusEffects.Add(swimmer);

        Feast("FeastSwamps", new Color(0.35f, 0.42f, 0.2f), 35f, 35f, 0f, 3f);
        Feast("FeastBlackforest", new Color(0.55f, 0.3f, 0.15f), 30f, 30f, 0f, 2f);
        Feast("FeastPlains", new Color(0.8f, 0.6f, 0.3f), 50f, 50f, 0f, 4f);
        Feast("FeastMountains", new Color(0.7f, 0.7f, 0.75f), 45f, 45f, 0f, 3f);

        Food("Bread", new Color(0.8f, 0.6f, 0.35f), new Vector3(0.3f, 0.12f, 0.15f), 23f, 46f, 2f, 1500f);
        Food("QueensJam", new Color(0.5f, 0.1f, 0.35f), new Vector3(0.1f, 0.12f, 0.1f), 14f, 40f, 2f, 1200f);
        Food("SerpentStew", new Color(0.45f, 0.3f, 0.2f), new Vector3(0.2f, 0.1f, 0.2f), 80f, 26f, 4f, 2400f);
        Food("PulledBear", new Color(0.8f, 0.4f, 0.2f), new Vector3(0.2f, 0.1f, 0.15f), 36f, 18f, 3f, 1800f);
        Food("Carrot", new Color(0.95f, 0.5f, 0.1f), new Vector3(0.05f, 0.05f, 0.25f), 10f, 32f, 1f, 900f);
        Food("Turnip", new Color(0.85f, 0.8f, 0.75f), new Vector3(0.12f, 0.12f, 0.12f), 18f, 55f, 1f, 1200f);
        Food("HoneyGlazedChicken", new Color(0.8f, 0.55f, 0.2f), new Vector3(0.25f, 0.15f, 0.2f), 80f, 26f, 5f, 1800f);
        GameObject mead = Food("MeadSwimmer", new Color(0.2f, 0.4f, 0.8f), new Vector3(0.08f, 0.2f, 0.08f), 0f, 0f, 0f, 0f);
        mead.GetComponent<ItemDrop>().m_itemData.m_shared.m_consumeStatusEffect = swimmer;
    }

    // A feast piece with its item: New/board, New/full, New/fx_FoodSteam; 10 servings, 50 minutes.
    private static void Feast(string name, Color food, float health, float stamina, float eitr, float regen)
    {
        string token = "$item_" + name.ToLowerInvariant();
        GameObject item = Item(name + "_Material", token, ItemDrop.ItemData.ItemType.Material,
            Model("model", new Vector3(0.6f, 0.15f, 0.4f), food), 10f, 5);
        ItemDrop.ItemData.SharedData shared = item.GetComponent<ItemDrop>().m_itemData.m_shared;
        shared.m_food = health;
        shared.m_foodStamina = stamina;
        shared.m_foodEitr = eitr;
        shared.m_foodRegen = regen;
        shared.m_foodBurnTime = 3000f;

        GameObject piece = new GameObject(name);
        GameObject root = Child(piece, new GameObject("New"), Vector3.zero);
        Child(root, Model("board", new Vector3(1.2f, 0.06f, 0.8f), new Color(0.45f, 0.3f, 0.18f)), new Vector3(0f, 0.03f, 0f));
        GameObject full = Child(root, Model("full", new Vector3(0.9f, 0.15f, 0.6f), food), new Vector3(0f, 0.135f, 0f));
        GameObject steam = Child(root, new GameObject("fx_FoodSteam"), new Vector3(0f, 0.4f, 0f));
        steam.AddComponent<ParticleSystem>();
        if (steam.GetComponent<ParticleSystemRenderer>() == null) steam.AddComponent<ParticleSystemRenderer>();

        ItemDrop pieceDrop = piece.AddComponent<ItemDrop>();
        pieceDrop.m_itemData.m_shared.m_name = token;
        pieceDrop.m_itemData.m_shared.m_description = token + "_desc";
        shared.m_appendToolTip = pieceDrop;
        Piece pieceInfo = piece.AddComponent<Piece>();
        pieceInfo.m_name = token;
        pieceInfo.m_description = token + "_desc";
        piece.AddComponent<ZNetView>();
        piece.AddComponent<WearNTear>();
        Feast feast = piece.AddComponent<Feast>();
        feast.m_foodItem = item.GetComponent<ItemDrop>();
        feast.m_eatStacks = 10;
        feast.m_useDistance = 3f;
        feast.m_feastParts = new List<Feast.FeastLevel>
        {
            new Feast.FeastLevel { m_onAboveEquals = full, m_threshold = 0.1f },
            new Feast.FeastLevel { m_onAboveEquals = steam, m_threshold = 0.1f }
        };
        _scene.m_prefabs.Add(piece);
    }

    private static GameObject Food(string name, Color color, Vector3 size, float health, float stamina, float regen, float burnTime)
    {
        GameObject item = Item(name, "$item_" + name.ToLowerInvariant(), ItemDrop.ItemData.ItemType.Consumable,
            Model("model", size, color), 1f, 10);
        ItemDrop.ItemData.SharedData shared = item.GetComponent<ItemDrop>().m_itemData.m_shared;
        shared.m_food = health;
        shared.m_foodStamina = stamina;
        shared.m_foodRegen = regen;
        shared.m_foodBurnTime = burnTime;
        return item;
    }

    private static GameObject Item(string name, string token, ItemDrop.ItemData.ItemType type, GameObject model, float weight, int stack)
    {
        GameObject item = new GameObject(name);
        Child(item, model, Vector3.zero);
        ItemDrop drop = item.AddComponent<ItemDrop>();
        ItemDrop.ItemData.SharedData shared = drop.m_itemData.m_shared;
        shared.m_name = token;
        shared.m_description = token + "_desc";
        shared.m_itemType = type;
        shared.m_weight = weight;
        shared.m_maxStackSize = stack;
        item.AddComponent<ZNetView>();
        item.AddComponent<Rigidbody>();
        _db.m_items.Add(item);
        _scene.m_prefabs.Add(item);
        return item;
    }

    private static GameObject Child(GameObject parent, GameObject child, Vector3 localPosition)
    {
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    private static GameObject Model(string name, Vector3 size, Color color)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<MeshFilter>().sharedMesh = Box(name + "_mesh", size);
        go.AddComponent<MeshRenderer>().sharedMaterial = Paint(name + "_mat", color);
        return go;
    }

    // A box centred on the origin: 8 corners, 12 triangles, UVs from x and z.
    private static Mesh Box(string name, Vector3 size)
    {
        Vector3[] vertices = new Vector3[8];
        Vector2[] uv = new Vector2[8];
        for (int i = 0; i < 8; i++)
        {
            vertices[i] = new Vector3(
                ((i & 1) == 0 ? -0.5f : 0.5f) * size.x,
                ((i & 2) == 0 ? -0.5f : 0.5f) * size.y,
                ((i & 4) == 0 ? -0.5f : 0.5f) * size.z);
            uv[i] = new Vector2(i & 1, (i >> 2) & 1);
        }
        int[][] faces =
        {
            new[] { 0, 1, 5, 4 }, new[] { 2, 6, 7, 3 }, new[] { 0, 2, 3, 1 },
            new[] { 4, 5, 7, 6 }, new[] { 0, 4, 6, 2 }, new[] { 1, 3, 7, 5 }
        };
        List<int> triangles = new List<int>();
        foreach (int[] f in faces) triangles.AddRange(new[] { f[0], f[1], f[2], f[0], f[2], f[3] });
        Mesh mesh = new Mesh { name = name };
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = triangles.ToArray();
        mesh.RecalculateNormals();
        mesh.RecalculateBounds();
        return mesh;
    }

    private static Material Paint(string name, Color color)
    {
        Texture2D texture = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name + "_tex" };
        Color[] pixels = new Color[16];
        for (int i = 0; i < pixels.Length; i++) pixels[i] = color;
        texture.SetPixels(pixels);
        texture.Apply();
        Material material = new Material(name, "_Color", "_MainTex", "_Glossiness", "_Metallic");
        material.SetColor("_Color", Color.white);
        material.SetTexture("_MainTex", texture);
        material.SetFloat("_Glossiness", 0.2f);
        material.SetFloat("_Metallic", 0f);
        return material;
    }
}

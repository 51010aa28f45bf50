// The host's part: plays the game and BepInEx around the mod. It builds the stand-in game's
// prefabs, starts the plugin through the loader stand-in, raises the game's two events, and prints
// what every registered feast became.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using BepInEx.Bootstrap;
using Jotunn.Entities;
using Jotunn.Managers;
using MelleRia;
using UnityEngine;

public static class Host
{
    /// <summary>What BepInEx and the game do, in order, up to a loaded world.</summary>
    public static void Start(string configDirectory)
    {
        StandInGame.Build();
        // Runs the plugin's Awake, which binds config and subscribes to the two events; raising
        // them before this line would reach no handler.
        Chainloader.Start(configDirectory, typeof(Plugin));
        // Fires dish registration; the plugin removes that handler as it runs, so a second raise
        // would register nothing.
        PrefabManager.RaiseVanillaPrefabsAvailable();
        // Fires the stat re-apply, which does nothing for a dish that the previous line did not
        // register.
        ItemManager.RaiseItemsRegistered();
    }

    /// <summary>Places a copy of the piece in the world as the game does and starts it.</summary>
    public static Feast Place(GameObject piecePrefab)
    {
        GameObject placed = UnityEngine.Object.Instantiate(piecePrefab);
        // Start runs on the copy only, as it would for a placed piece, leaving the registered
        // prefab unstarted.
        MonoBehaviour.InvokeStart(placed);
        return placed.GetComponent<Feast>();
    }

    /// <summary>The names of the level objects that show, in level order.</summary>
    public static string Showing(Feast feast)
    {
        // Each level contributes its above object and then its below object. Nulls and hidden
        // objects drop out, and Distinct keeps an object shared by several levels only once, at
        // its first place.
        var shown = feast.m_feastParts
            .SelectMany(l => new[] { l.m_onAboveEquals, l.m_onBelow })
            .Where(go => go != null && go.activeSelf)
            .Select(go => go.name)
            .Distinct();
        return string.Join(", ", shown);
    }

    private static int Main(string[] args)
    {
        // With no argument the config goes to a fixed folder under the temp directory, so repeated
        // runs read back the values saved by earlier ones.
        string configDirectory = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "feasts-config");
        Start(configDirectory);
        Console.WriteLine();
        Console.WriteLine("Config file: " + Path.Combine(configDirectory, Plugin.PluginGUID + ".cfg"));
        // Each piece is printed and then placed once, so the report also runs Start and eating on
        // a copy.
        foreach (CustomPiece piece in PieceManager.Instance.Pieces) Print(piece);
        return 0;
    }

    private static void Print(CustomPiece piece)
    {
        Feast feast = piece.PiecePrefab.GetComponent<Feast>();
        ItemDrop food = feast.m_foodItem;
        // Matched by reference to the feast's food item. This is null when the feast fell back to
        // the piece's own ItemDrop, and the recipe line is then skipped.
        CustomItem item = ItemManager.Instance.Items.FirstOrDefault(i => i.ItemDrop == food);
        var shared = food.m_itemData.m_shared;
        Console.WriteLine();
        Console.WriteLine("== " + LocalizationManager.Instance.TryTranslate(shared.m_name) + " (piece " + piece.PiecePrefab.name +
                          ", item " + food.name + ")");
        Console.WriteLine("  Text: " + LocalizationManager.Instance.TryTranslate(shared.m_description));
        // The format 0.# keeps at most one decimal, and burn time is shown in minutes: 3000
        // seconds prints as 50 min.
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture,
            "  Stats: {0:0.#} health, {1:0.#} stamina, {2:0.#} eitr, {3:0.#} regen, {4:0} min, weight {5}, stack {6}, {7}",
            shared.m_food, shared.m_foodStamina, shared.m_foodEitr, shared.m_foodRegen, shared.m_foodBurnTime / 60f,
            shared.m_weight, shared.m_maxStackSize, shared.m_itemType));
        // Only the first icon is shown; a null or empty icon array prints none.
        Sprite icon = shared.m_icons != null && shared.m_icons.Length > 0 ? shared.m_icons[0] : null;
        Console.WriteLine("  Icon: " + (icon != null ? icon.texture.name + " " + icon.texture.width + "x" + icon.texture.height : "none"));
        if (item != null && item.Recipe != null)
        {
            Console.WriteLine("  Recipe: " + string.Join(", ", item.Recipe.Requirements.Select(r => r.Item + " x" + r.Amount)) +
                              " at " + item.Recipe.CraftingStation + " level " + item.Recipe.MinStationLevel);
        }
        Console.WriteLine("  Piece: " + piece.PieceTable + " / " + piece.Category + ", needs " +
                          string.Join(", ", piece.Requirements.Select(r => r.Item + " x" + r.Amount)));
        StatusEffect effect = shared.m_consumeStatusEffect;
        if (effect != null)
        {
            // Lists only the public float fields added by the effect's own type, leaving out those
            // that StatusEffect declares.
            var fields = effect.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
                .Where(f => f.DeclaringType != typeof(StatusEffect) && f.FieldType == typeof(float))
                .Select(f => f.Name + " " + ((float)f.GetValue(effect)).ToString(CultureInfo.InvariantCulture));
            Console.WriteLine("  Consume effect: " + effect.name + " (" + LocalizationManager.Instance.TryTranslate(effect.m_name) +
                              ": " + LocalizationManager.Instance.TryTranslate(effect.m_tooltip) + "), " +
                              effect.m_ttl + " s, " + string.Join(", ", fields));
        }

        Console.WriteLine("  Stages:");
        foreach (Feast.FeastLevel level in feast.m_feastParts)
        {
            // Each level shows the object used when fill is at or above its threshold, and the
            // object used when fill runs from thresholdBelowMax up to just below the threshold.
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "    {0} at fill >= {1}, {2} at {3} <= fill < {1}",
                Describe(level.m_onAboveEquals), level.m_threshold, Describe(level.m_onBelow), level.m_thresholdBelowMax));
        }

        Feast placed = Place(piece.PiecePrefab);
        // Colliders are counted through the whole copy, inactive children included.
        Console.WriteLine("  Placed " + placed.name + ": food item " + placed.m_foodItem.name + ", " +
                          placed.m_foodItem.m_itemData.m_shared.m_itemType + ", colliders " +
                          placed.GetComponentsInChildren<Collider>(true).Length + ", servings " + placed.m_eatStacks);
        // Prints the starting state first, then the state after each successful TryEat, so the
        // last line shows what remains once eating stops.
        do
        {
            Console.WriteLine("    " + placed.GetStackSize() + " left: " + Showing(placed));
        } while (placed.TryEat());

        // Looks only at the food item's direct children, for one whose name ends in Drop.
        Transform drop = food.transform.Cast<Transform>().FirstOrDefault(c => c.name.EndsWith("Drop"));
        Console.WriteLine("  Dropped item: " + (drop != null ? Describe(drop.gameObject) : "no dish visual"));
    }

    private static string Describe(GameObject go)
    {
        if (go == null) return "nothing";
        // Renderers are counted through the whole branch, inactive ones too, while at most 12
        // distinct direct child names are listed.
        int parts = go.GetComponentsInChildren<Renderer>(true).Length;
        var children = go.transform.Cast<Transform>().Select(c => c.name).Distinct().Take(12);
        return go.name + " [" + parts + " renderers: " + string.Join(", ", children) + "]";
    }
}

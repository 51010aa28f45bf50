/*
 * Holds the settings for one feast as plain fields, defaulting to a duration of 3000 seconds,
 * weight 10, stacks of 5 and 10 servings, with stats left at zero.
 */
namespace MelleRia
{
    internal sealed class V120Def
    {
        internal string LayoutId;
        internal string Id;
        internal string DisplayName;
        internal string MaterialPrefab;
        internal string PiecePrefab;
        internal float DurationSeconds = 3000f;
        internal string TokenName;
        internal string TokenDesc;
        internal string Description;
        internal string DefaultRecipe;
        internal string IconFile;
        internal float Weight = 10f;
        internal int Stack = 5;
        internal int Servings = 10;
        internal float Health;
        internal float Stamina;
        internal float Eitr;
        internal float Regen;
        internal bool EnableSteam;
        internal bool SeaGodsFavor;
        internal string ConfigSection;
    }
}

// Stand-in for the game's (Valheim's) string hash: the same 32-bit value for the same text on every
// run and machine (FNV-1a over the UTF-16 code units).
public static class StringExtensionMethods
{
    public static int GetStableHashCode(this string str)
    {
        unchecked
        {
            uint hash = 2166136261;
            foreach (char c in str)
            {
                hash ^= c;
                hash *= 16777619;
            }
            return (int)hash;
        }
    }
}

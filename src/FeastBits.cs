using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Rows of the placement tables in Full, Half, Low and LayoutVeg. Xz is the offset on the
    /// board, Euler the rotation in degrees, Lift the height above the deck, and Mesh the index
    /// into the matching MeshBank set.
    /// </summary>
    internal struct MatBit
    {
        internal Vector2 Xz;
        internal Vector3 Euler;
        internal Vector3 Scale;
        internal float Lift;
        internal int Mesh;
        internal bool Juicy;
    }

    internal struct MeatBit
    {
        internal Vector2 Xz;
        internal Vector3 Euler;
        internal Vector3 Scale;
        internal float Lift;
        internal bool Juicy;
    }

    internal struct StrandBit
    {
        internal Vector2 Xz;
        internal Vector3 Euler;
        internal float Scale;
        internal float Lift;
        internal int Mesh;
        internal bool Juicy;
    }

    internal struct ShredBit
    {
        internal Vector2 Xz;
        internal Vector3 Euler;
        internal float Scale;
        internal float Lift;
        internal int Mesh;
    }

    /// <summary>
    /// Kind 0 and 1 are carrot rounds, kind 2 a turnip half.
    /// </summary>
    internal struct VegBit
    {
        internal int Kind;
        internal Vector2 Xz;
        internal Vector3 Euler;
        internal float Scale;
    }
}

/*
 * Holds the fixed rest poses for the diorama's props: the pot as three separate vectors, and the
 * bowls, lid, dishes, whole rolls and slices as Pose values. SerpentsHollowSettle.Place uses a
 * Pose's X and Z as the spot, its Euler angles in degrees as the starting rotation and its Scale
 * as a uniform factor. It then works out the height itself, so a Pose's Y is not used there. DeckY
 * is the floor height the settle pass falls back to when no vertex lies over any support.
 */
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Single source of truth for the Serpent's Hollow diorama poses (seated plains table).
    /// Every prop is a raw imported mesh (real orientation — no Y/Z mixups);
    /// the settle pass resolves sky-fights generically.
    /// </summary>
    internal static class SerpentsHollowLayout
    {
        internal const float DeckY = 0.111f;
        internal const float SmearLift = 0.0626f;
        /// <summary>
        /// Shared Y for the three dishes below; Place overwrites it with the settled height.
        /// </summary>
        internal const float DishFillY = 0.232f;

        internal static readonly Vector3 PotPos = new Vector3(0f, 0f, 0f);
        internal static readonly Vector3 PotEuler = new Vector3(0f, -100f, 0f);
        internal static readonly Vector3 PotScale = new Vector3(1f, 1f, 1f);

        /// <summary>Rest poses for the bowls and the lid.</summary>
        internal static readonly Pose FilledBowl = new Pose(new Vector3(0.370f, 0f, 0.54f), new Vector3(0f, -158f, 0f), 1f);
        internal static readonly Pose EmptyBowl = new Pose(new Vector3(0.45f, 0f, -0.48f), new Vector3(0f, 152f, 0f), 1f);
        /// <summary>
        /// Lid starts tilted about X and Z. When the settle tilt search is enabled, it keeps this
        /// -128° yaw and may replace the X and Z angles.
        /// </summary>
        internal static readonly Pose Lid = new Pose(new Vector3(0.63f, 0f, -0.62f), new Vector3(16f, -128f, 18f), 1.000f);

        internal static readonly Pose DishA = new Pose(new Vector3(-0.7112f, DishFillY, -0.7f), new Vector3(0f, 20f, 0f), 1f);
        internal static readonly Pose DishB = new Pose(new Vector3(-0.733599f, DishFillY, -0.450900f), new Vector3(0f, 40f, 0f), 1f);
        internal static readonly Pose DishC = new Pose(new Vector3(-0.455300f, DishFillY, -0.678900f), new Vector3(0f, 60f, 0f), 1f);

        internal static readonly Pose WholeA = new Pose(new Vector3(0.65f, 0f, -0.02f), new Vector3(0f, -152f, 0f), 1f);
        internal static readonly Pose WholeB = new Pose(new Vector3(0.63f, 0f, 0.14f), new Vector3(14f, 138f, 10f), 0.98f);
        internal static readonly Pose WholeC = new Pose(new Vector3(0.05f, 0f, 0.66f), new Vector3(0f, -116f, 0f), 1.02f);
        internal static readonly Pose WholeD = new Pose(new Vector3(0.57f, 0f, 0.32f), new Vector3(0f, 162f, 0f), 1f);
        internal static readonly Pose WholeE = new Pose(new Vector3(0.61f, 0f, 0.36f), new Vector3(18f, -144f, -8f), 0.97f);
        internal static readonly Pose WholeF = new Pose(new Vector3(0.63f, 0f, -0.22f), new Vector3(8f, 130f, 6f), 1.000f);

        internal static readonly Pose Slice1 = new Pose(new Vector3(-0.634f, 0f, 0.296f), new Vector3(0f, -152f, 0f), 1f);
        internal static readonly Pose Slice2 = new Pose(new Vector3(-0.677f, 0f, -0.059f), new Vector3(0f, 160f, 0f), 1f);
        internal static readonly Pose Slice3 = new Pose(new Vector3(-0.387f, 0f, 0.619f), new Vector3(0f, -126f, 0f), 1.02f);
        internal static readonly Pose Slice4 = new Pose(new Vector3(-0.668f, 0f, -0.13f), new Vector3(0f, 118f, 0f), 1f);
        internal static readonly Pose Slice5 = new Pose(new Vector3(-0.665f, 0f, 0.141f), new Vector3(6f, -164f, 4f), 0.98f);
        internal static readonly Pose Slice6 = new Pose(new Vector3(-0.550f, 0f, 0.495f), new Vector3(8f, 140f, 6f), 1f);

        /// <summary>
        /// Pos is in the parent's local space; Scale multiplies all three axes equally.
        /// </summary>
        internal struct Pose
        {
            internal Vector3 Pos;
            internal Vector3 Euler;
            internal float Scale;
            internal float Lift;

            /// <summary>
            /// lift defaults to zero, and none of the poses above pass it.
            /// </summary>
            internal Pose(Vector3 pos, Vector3 euler, float scale, float lift = 0f)
            {
                Pos = pos;
                Euler = euler;
                Scale = scale;
                Lift = lift;
            }
        }
    }
}

/*
 * Holds four fixed tables of placement values and hands each out as a freshly built array: Mats
 * returns 34 MatBit entries, Body 4 MeatBit entries, Strands 39 StrandBit entries and Shreds 7
 * ShredBit entries. Every entry pairs a Vector2 Xz offset with a Vector3 Euler triple, a Scale, a
 * small positive Lift and, depending on the table, a Mesh index and a Juicy flag. The methods
 * share no state and none calls another, so they can be called in any order and any number of
 * times. Each call builds new arrays and entries, so a caller that edits what it gets leaves later
 * calls unchanged.
 */
using UnityEngine;

namespace MelleRia
{
    /// <summary>
    /// Static and without fields, so nothing has to be created or initialised before the four table
    /// methods are called. Every value sits inside a method body as a literal, which means changing
    /// a placement means editing the literal itself; nothing is read from a file or setting at run
    /// time. Being internal, the methods are reachable only from inside the same assembly.
    /// </summary>
    static class Half
    {
        /// <summary>
        /// Builds the 34-entry MatBit table and returns it, with indices 0 to 33 in the order
        /// written below. The array creation expression runs again on every call, so two calls give
        /// two distinct arrays whose entries hold equal values, and editing one result leaves the
        /// other and every later call untouched. The cost is a new allocation of the array and its
        /// 34 entries each time, so a caller that needs the table repeatedly can keep one result
        /// rather than call again. No argument is taken and no value is checked.
        /// </summary>
        internal static MatBit[] Mats()
        {
            // Across the 34 entries the values stay in narrow bands: Xz.x runs from -0.4780 to
            // 0.3091 and Xz.y from -0.4844 to 0.4074, Euler.x from -11.5621 to 11.1452, Euler.y
            // from -9.9750 to 88.3223, Euler.z from -8.9318 to 9.2275, every Scale component from
            // 0.8943 to 1.4000 and Lift from 0.0041 to 0.0124. Mesh takes only 0, 1 or 2, and 15
            // entries set Juicy true. Nothing here enforces these bands, so an added entry outside
            // them is returned as written.
            return new MatBit[]
            {
                    new MatBit
                    {
                        // The first entry sits exactly at Xz (0, 0) and carries the largest single
                        // Scale component in the table, 1.4000 on y. Entries near the origin also
                        // tend to be larger and lifted higher: index 26 at (-0.0974, 0.0078) has
                        // Scale (1.2836, 1.3497, 1.3375) and Lift 0.0112, while index 30 at
                        // (-0.2570, 0.3564) has every Scale component below 0.96 and the lowest
                        // Lift, 0.0041. Euler.y tends to grow with Xz.x, for example 88.3223 at
                        // index 10 with x 0.2901 against -9.9750 at index 19 with x -0.4002.
                        Xz    = new Vector2(0.0000f, 0.0000f),
                        Euler = new Vector3(-5.6887f, 42.7227f, 3.3475f),
                        Scale = new Vector3(1.2200f, 1.4000f, 1.1249f),
                        Lift  = 0.0078f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.0502f, 0.4074f),
                        Euler = new Vector3(5.6908f, 49.0547f, -2.1709f),
                        Scale = new Vector3(0.9301f, 0.9769f, 0.8943f),
                        Lift  = 0.0061f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.2706f, 0.3679f),
                        Euler = new Vector3(3.8043f, -5.4624f, 2.5897f),
                        Scale = new Vector3(1.1346f, 0.9492f, 1.0392f),
                        Lift  = 0.0095f,
                        Mesh  = 2,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.4056f, 0.1483f),
                        Euler = new Vector3(0.3936f, 6.6038f, 0.6734f),
                        Scale = new Vector3(1.1535f, 0.9629f, 1.2409f),
                        Lift  = 0.0081f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.3396f, -0.0602f),
                        Euler = new Vector3(1.7481f, 17.2110f, 5.5544f),
                        Scale = new Vector3(1.2246f, 1.0333f, 1.2360f),
                        Lift  = 0.0093f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.2807f, -0.3595f),
                        Euler = new Vector3(-0.4840f, 23.5705f, 6.6136f),
                        Scale = new Vector3(0.9286f, 0.9496f, 0.9674f),
                        Lift  = 0.0104f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.0823f, -0.4156f),
                        Euler = new Vector3(5.8270f, 38.9008f, 4.0422f),
                        Scale = new Vector3(1.0150f, 0.9680f, 1.0142f),
                        Lift  = 0.0050f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.1534f, -0.4442f),
                        Euler = new Vector3(-10.8071f, 38.2914f, 9.2275f),
                        Scale = new Vector3(1.0165f, 0.9430f, 0.9173f),
                        Lift  = 0.0049f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.3091f, -0.2215f),
                        Euler = new Vector3(11.1452f, 76.8042f, -1.0005f),
                        Scale = new Vector3(1.0638f, 1.0003f, 1.1229f),
                        Lift  = 0.0074f,
                        Mesh  = 2,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.1586f, -0.0246f),
                        Euler = new Vector3(2.0328f, 32.9158f, 5.0949f),
                        Scale = new Vector3(1.1614f, 1.2756f, 1.2259f),
                        Lift  = 0.0124f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.2901f, -0.2501f),
                        Euler = new Vector3(-9.7458f, 88.3223f, -5.3667f),
                        Scale = new Vector3(1.0218f, 0.9980f, 0.9528f),
                        Lift  = 0.0081f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.0992f, -0.0515f),
                        Euler = new Vector3(-5.0536f, 31.7868f, -0.1088f),
                        Scale = new Vector3(1.2328f, 1.3352f, 1.2428f),
                        Lift  = 0.0101f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.3644f, -0.2452f),
                        Euler = new Vector3(-5.0777f, 17.7547f, 8.0181f),
                        Scale = new Vector3(1.1576f, 0.9586f, 1.1069f),
                        Lift  = 0.0100f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.2348f, 0.0924f),
                        Euler = new Vector3(8.3243f, 23.8917f, -5.3126f),
                        Scale = new Vector3(1.0271f, 1.1464f, 0.9282f),
                        Lift  = 0.0081f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.1462f, -0.2641f),
                        Euler = new Vector3(-10.3025f, 27.3546f, 2.4166f),
                        Scale = new Vector3(1.1617f, 1.0817f, 1.2413f),
                        Lift  = 0.0095f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.2406f, 0.0362f),
                        Euler = new Vector3(-7.4469f, 9.9005f, -8.7040f),
                        Scale = new Vector3(1.1381f, 1.1590f, 1.2166f),
                        Lift  = 0.0099f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.1054f, -0.0796f),
                        Euler = new Vector3(6.2822f, 52.9056f, -0.7874f),
                        Scale = new Vector3(1.0594f, 1.3119f, 1.0025f),
                        Lift  = 0.0083f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.2983f, 0.0345f),
                        Euler = new Vector3(2.2626f, 9.1913f, 5.6347f),
                        Scale = new Vector3(1.0290f, 1.0836f, 0.9416f),
                        Lift  = 0.0082f,
                        Mesh  = 2,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.2127f, -0.2212f),
                        Euler = new Vector3(-10.5207f, 65.6664f, 7.8326f),
                        Scale = new Vector3(1.0098f, 1.0756f, 0.9307f),
                        Lift  = 0.0110f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.4002f, 0.2828f),
                        Euler = new Vector3(-0.6780f, -9.9750f, -8.7105f),
                        Scale = new Vector3(1.0793f, 0.9347f, 0.9901f),
                        Lift  = 0.0054f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.3067f, -0.1327f),
                        Euler = new Vector3(-3.8847f, 73.9978f, 1.8308f),
                        Scale = new Vector3(1.0769f, 1.0446f, 1.0188f),
                        Lift  = 0.0113f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.0127f, -0.2022f),
                        Euler = new Vector3(10.0994f, 30.4880f, 5.6375f),
                        Scale = new Vector3(1.1893f, 1.2169f, 1.2341f),
                        Lift  = 0.0095f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.1960f, -0.0928f),
                        Euler = new Vector3(8.5078f, 66.2965f, 6.1611f),
                        Scale = new Vector3(1.0742f, 1.1965f, 1.1380f),
                        Lift  = 0.0057f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.0541f, -0.1692f),
                        Euler = new Vector3(-4.7048f, 48.2695f, -3.0262f),
                        Scale = new Vector3(1.0233f, 1.2522f, 0.9307f),
                        Lift  = 0.0079f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.3562f, -0.1946f),
                        Euler = new Vector3(-1.0042f, 25.7559f, -4.3853f),
                        Scale = new Vector3(0.9431f, 0.9801f, 0.9612f),
                        Lift  = 0.0053f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.1328f, 0.3102f),
                        Euler = new Vector3(7.9455f, 37.8448f, 5.1233f),
                        Scale = new Vector3(1.2564f, 1.0411f, 1.1456f),
                        Lift  = 0.0083f,
                        Mesh  = 2,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.0974f, 0.0078f),
                        Euler = new Vector3(8.4845f, 27.4830f, -8.9318f),
                        Scale = new Vector3(1.2836f, 1.3497f, 1.3375f),
                        Lift  = 0.0112f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(0.0736f, -0.4844f),
                        Euler = new Vector3(11.0045f, 49.0607f, 6.8443f),
                        Scale = new Vector3(0.9714f, 0.9347f, 1.0375f),
                        Lift  = 0.0103f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.2699f, -0.0341f),
                        Euler = new Vector3(8.1289f, 15.1373f, -2.4051f),
                        Scale = new Vector3(1.0270f, 1.1197f, 0.9441f),
                        Lift  = 0.0065f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.1193f, 0.1108f),
                        Euler = new Vector3(-3.1667f, 29.7969f, 9.0264f),
                        Scale = new Vector3(1.0688f, 1.2724f, 1.0621f),
                        Lift  = 0.0089f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.2570f, 0.3564f),
                        Euler = new Vector3(-9.6220f, 9.3943f, 3.2977f),
                        Scale = new Vector3(0.9027f, 0.9585f, 0.9340f),
                        Lift  = 0.0041f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.4103f, -0.1061f),
                        Euler = new Vector3(-11.5621f, 29.2612f, 8.2741f),
                        Scale = new Vector3(0.9206f, 0.9680f, 0.9296f),
                        Lift  = 0.0097f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.4780f, 0.1077f),
                        Euler = new Vector3(-5.9771f, 9.8630f, 5.6451f),
                        Scale = new Vector3(1.1581f, 0.9347f, 1.0464f),
                        Lift  = 0.0092f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new MatBit
                    {
                        Xz    = new Vector2(-0.0410f, -0.1205f),
                        Euler = new Vector3(-3.9336f, 46.1338f, -6.9325f),
                        Scale = new Vector3(1.1887f, 1.3176f, 1.2102f),
                        Lift  = 0.0124f,
                        Mesh  = 1,
                        Juicy = false
                    }
            };

        }

        /// <summary>
        /// Builds the MeatBit table, by far the shortest at four entries, and its entries set no
        /// Mesh, so they differ only in transform values and the Juicy flag. Scale is a Vector3 as
        /// in Mats, but every component lies between 0.4492 and 0.6033, roughly half the Mats
        /// sizes. Like the other methods it takes no argument and returns a new array with new
        /// entries on each call, so the four values can be changed by a caller without affecting
        /// the next call.
        /// </summary>
        internal static MeatBit[] Body()
        {
            // Euler.x here spans -19.5959 to 15.3012, a wider tilt than in any other table, where
            // it stays within about twelve either way. Lift spans only 0.0012 to 0.0079, and the
            // 0.0012 at index 1 is the smallest Lift in any table; every Lift in all four tables
            // is positive and none is zero. Juicy reads false, true, false, true down the four
            // entries, so indices 1 and 3 set it.
            return new MeatBit[]
            {
                    new MeatBit
                    {
                        // The first entry lies near the origin at Xz (-0.0607, 0.0017) but, unlike
                        // the first Mats entry, not exactly on it. Across the table Xz.x ranges
                        // from -0.3008 to 0.2226 and Xz.y from -0.2687 to 0.1429, a tighter spread
                        // than the Mats offsets, and Euler.z reaches 12.9107 at index 3, beyond
                        // the Mats range.
                        Xz    = new Vector2(-0.0607f,  0.0017f),
                        Euler = new Vector3(-19.2556f, 13.7197f, -1.5167f),
                        Scale = new Vector3(0.5651f, 0.4937f, 0.6033f),
                        Lift  = 0.0074f,
                        Juicy = false
                    },
                    new MeatBit
                    {
                        Xz    = new Vector2(-0.1950f, -0.2687f),
                        Euler = new Vector3(-14.5214f, -0.6311f, 9.1955f),
                        Scale = new Vector3(0.5628f, 0.4492f, 0.5401f),
                        Lift  = 0.0012f,
                        Juicy = true
                    },
                    new MeatBit
                    {
                        Xz    = new Vector2(-0.3008f,  0.1429f),
                        Euler = new Vector3(15.3012f, 34.3666f, -0.9700f),
                        Scale = new Vector3(0.5424f, 0.5336f, 0.5741f),
                        Lift  = 0.0048f,
                        Juicy = false
                    },
                    new MeatBit
                    {
                        Xz    = new Vector2(0.2226f, -0.0813f),
                        Euler = new Vector3(-19.5959f, 72.0581f, 12.9107f),
                        Scale = new Vector3(0.5067f, 0.5490f, 0.5297f),
                        Lift  = 0.0079f,
                        Juicy = true
                    }
            };
        }

        /// <summary>
        /// Builds the 39-entry StrandBit table. Unlike Mats and Body, Scale is a single float
        /// rather than a Vector3, one number per entry, and its values run from 1.0533 to 1.6487,
        /// so every entry is larger than one. Lift runs from 0.0216 to 0.0608, several times the
        /// Mats range of 0.0041 to 0.0124, and Mesh again takes only 0, 1 or 2. As elsewhere, each
        /// call allocates a new array and new entries.
        /// </summary>
        internal static StrandBit[] Strands()
        {
            // Xz.x spans -0.4569 to 0.4076 and Xz.y spans -0.5271 to 0.4401, so index 11 at
            // (0.0581, -0.5271) is the one offset reaching past 0.5 and lies further out than any
            // Mats offset. Euler.x stays within -11.8660 to 11.3149 and Euler.z within -11.8906 to
            // 11.0706. Euler.y spans 0.5826 to 92.1708 and, as in Mats, climbs with Xz.x: index 15
            // at x 0.2991 has 92.1708 while index 34 at x -0.4191 has 0.5826. Ten entries set
            // Juicy true.
            return new StrandBit[]
            {
                    new StrandBit
                    {
                        // The first entry shows the shape every StrandBit literal follows: Xz
                        // (-0.0487, 0.2923), an Euler triple, one Scale of 1.3661, Lift 0.0388,
                        // Mesh 0 and Juicy true. Lift is highest near the origin: the largest,
                        // 0.0608 at index 4, sits at (-0.0448, 0.0766), and index 35 at (-0.0115,
                        // -0.0559) has the next, 0.0598. Outer entries sit lowest, such as index
                        // 34 at (-0.4191, -0.2012) with 0.0216. The f suffix on each literal is
                        // needed because the Vector2 and Vector3 constructors take float.
                        Xz    = new Vector2(-0.0487f, 0.2923f),
                        Euler = new Vector3(-5.4457f, 54.7622f, -10.4172f),
                        Scale = 1.3661f,
                        Lift  = 0.0388f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.3668f, -0.1882f),
                        Euler = new Vector3(-10.5685f, 24.2597f, -1.7628f),
                        Scale = 1.2590f,
                        Lift  = 0.0256f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.1204f, -0.1850f),
                        Euler = new Vector3(-8.9654f, 63.8419f, 3.2105f),
                        Scale = 1.2707f,
                        Lift  = 0.0419f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.3856f, -0.2874f),
                        Euler = new Vector3(-3.4138f, 11.5090f, 1.4705f),
                        Scale = 1.4387f,
                        Lift  = 0.0282f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.0448f, 0.0766f),
                        Euler = new Vector3(-8.2992f, 54.8896f, 2.3957f),
                        Scale = 1.5361f,
                        Lift  = 0.0608f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.3247f, 0.0319f),
                        Euler = new Vector3(9.0711f, 26.0049f, -3.1445f),
                        Scale = 1.4782f,
                        Lift  = 0.0289f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.1166f, -0.0512f),
                        Euler = new Vector3(-11.8660f, 71.6143f, 0.2981f),
                        Scale = 1.1060f,
                        Lift  = 0.0439f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.0793f, -0.4936f),
                        Euler = new Vector3(6.7901f, 29.3270f, 9.6136f),
                        Scale = 1.5667f,
                        Lift  = 0.0306f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.1036f, -0.2308f),
                        Euler = new Vector3(-0.3915f, 16.1476f, -7.3737f),
                        Scale = 1.4485f,
                        Lift  = 0.0374f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.0520f, -0.0936f),
                        Euler = new Vector3(10.1994f, 32.0364f, 5.2011f),
                        Scale = 1.3256f,
                        Lift  = 0.0455f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.1432f, 0.4401f),
                        Euler = new Vector3(9.3367f, 2.4569f, 6.8358f),
                        Scale = 1.0543f,
                        Lift  = 0.0250f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.0581f, -0.5271f),
                        Euler = new Vector3(1.7877f, 31.0079f, -10.1063f),
                        Scale = 1.2663f,
                        Lift  = 0.0325f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.1556f, -0.1000f),
                        Euler = new Vector3(7.8478f, 46.1792f, 3.7528f),
                        Scale = 1.2911f,
                        Lift  = 0.0525f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.0526f, 0.3403f),
                        Euler = new Vector3(8.9021f, 34.3683f, 11.0706f),
                        Scale = 1.1654f,
                        Lift  = 0.0387f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.2063f, 0.3749f),
                        Euler = new Vector3(2.6246f,  7.5740f, 4.1952f),
                        Scale = 1.1944f,
                        Lift  = 0.0312f,
                        Mesh  = 2,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.2991f, -0.2213f),
                        Euler = new Vector3(3.0269f, 92.1708f, -9.4778f),
                        Scale = 1.1907f,
                        Lift  = 0.0405f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.1914f, -0.3983f),
                        Euler = new Vector3(1.0596f, 72.0033f, -4.1506f),
                        Scale = 1.5252f,
                        Lift  = 0.0321f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.1526f, 0.0809f),
                        Euler = new Vector3(-10.7083f, 31.3014f, -8.1351f),
                        Scale = 1.5261f,
                        Lift  = 0.0445f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.4569f, 0.2792f),
                        Euler = new Vector3(-3.8786f, 8.8313f, -2.7944f),
                        Scale = 1.5442f,
                        Lift  = 0.0342f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.2610f, -0.3865f),
                        Euler = new Vector3(-9.8657f, 74.4377f, 11.0691f),
                        Scale = 1.6165f,
                        Lift  = 0.0228f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.0833f, -0.2286f),
                        Euler = new Vector3(9.9969f, 60.0391f, -9.4769f),
                        Scale = 1.2351f,
                        Lift  = 0.0387f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.1669f, -0.4866f),
                        Euler = new Vector3(5.3244f, 58.6594f, -1.3920f),
                        Scale = 1.4256f,
                        Lift  = 0.0235f,
                        Mesh  = 0,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.3588f, -0.2029f),
                        Euler = new Vector3(-0.2700f, 79.8016f, -11.8906f),
                        Scale = 1.0775f,
                        Lift  = 0.0236f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.2237f, -0.0472f),
                        Euler = new Vector3(-0.1635f, 8.0397f, -3.4442f),
                        Scale = 1.4097f,
                        Lift  = 0.0352f,
                        Mesh  = 2,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.0195f, 0.4127f),
                        Euler = new Vector3(-11.4640f, 51.3962f, 0.4766f),
                        Scale = 1.0894f,
                        Lift  = 0.0363f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.4412f, 0.3113f),
                        Euler = new Vector3(-11.7496f, 2.9689f, 8.4780f),
                        Scale = 1.5030f,
                        Lift  = 0.0286f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.1090f, 0.0934f),
                        Euler = new Vector3(-6.2019f, 38.5606f, -8.4044f),
                        Scale = 1.0533f,
                        Lift  = 0.0535f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.4076f, -0.1648f),
                        Euler = new Vector3(-5.1741f, 86.6676f, -6.8216f),
                        Scale = 1.4270f,
                        Lift  = 0.0272f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.3998f, 0.0463f),
                        Euler = new Vector3(7.3511f, 18.8640f, 10.3986f),
                        Scale = 1.0923f,
                        Lift  = 0.0259f,
                        Mesh  = 1,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.2928f, 0.1208f),
                        Euler = new Vector3(3.8889f, 15.5583f, -8.0557f),
                        Scale = 1.0660f,
                        Lift  = 0.0382f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.1812f, 0.2840f),
                        Euler = new Vector3(-3.9442f, 9.5841f, 8.9818f),
                        Scale = 1.2340f,
                        Lift  = 0.0363f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.1948f, 0.0956f),
                        Euler = new Vector3(-10.0845f, 41.5458f, -10.6966f),
                        Scale = 1.3199f,
                        Lift  = 0.0430f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.1355f, -0.3867f),
                        Euler = new Vector3(1.6189f, 57.8205f, -7.9177f),
                        Scale = 1.6487f,
                        Lift  = 0.0356f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(0.2096f, -0.3000f),
                        Euler = new Vector3(6.3221f, 65.3139f, 2.0740f),
                        Scale = 1.3412f,
                        Lift  = 0.0260f,
                        Mesh  = 2,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.4191f, -0.2012f),
                        Euler = new Vector3(-6.3434f, 0.5826f, -9.8012f),
                        Scale = 1.5259f,
                        Lift  = 0.0216f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.0115f, -0.0559f),
                        Euler = new Vector3(11.3149f, 43.6980f, -2.8276f),
                        Scale = 1.3904f,
                        Lift  = 0.0598f,
                        Mesh  = 1,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.2062f, -0.2709f),
                        Euler = new Vector3(4.7331f,  4.7923f, -0.2576f),
                        Scale = 1.4435f,
                        Lift  = 0.0396f,
                        Mesh  = 2,
                        Juicy = true
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.3643f, 0.2876f),
                        Euler = new Vector3(8.7639f, 26.4170f, 9.7791f),
                        Scale = 1.4071f,
                        Lift  = 0.0285f,
                        Mesh  = 0,
                        Juicy = false
                    },
                    new StrandBit
                    {
                        Xz    = new Vector2(-0.2571f, -0.1999f),
                        Euler = new Vector3(5.3133f,  7.3632f, 7.5853f),
                        Scale = 1.4117f,
                        Lift  = 0.0438f,
                        Mesh  = 1,
                        Juicy = true
                    }
            };
        }

        /// <summary>
        /// Builds the 7-entry ShredBit table, the only table whose entries set no Juicy flag. Scale
        /// is a single float as in Strands, ranging from 1.1573 to 1.4503, and Lift ranges from
        /// 0.0259 to 0.0585. Mesh takes only 0 or 1 here, never 2, unlike Mats and Strands. The
        /// method takes no argument, reads no state, and returns a new array with new entries on
        /// each call.
        /// </summary>
        internal static ShredBit[] Shreds()
        {
            // Xz.x spans -0.2467 to 0.3305 and Xz.y spans -0.4001 to 0.0278, so index 5 is the
            // only entry with a positive second component. Euler.y spans 18.6493 to 91.1138, and
            // the two largest values, 87.1918 and 91.1138, belong to the two entries with the
            // largest Xz.x, 0.3305 and 0.2722. Euler.x stays between -8.8081 and 11.5343 and
            // Euler.z between -8.9277 and 4.2988.
            return new ShredBit[]
            {
                    new ShredBit
                    {
                        // Each ShredBit literal sets five members, Xz, Euler, Scale, Lift and
                        // Mesh, in the same order as the other tables. Lift rises toward the
                        // centre of the table's spread: the three entries nearest the origin by
                        // Xz, indices 6, 4 and 5 at distances of about 0.12, 0.13 and 0.18, carry
                        // the three largest Lift values, 0.0585, 0.0517 and 0.0465. The entry at
                        // index 2, furthest out at (0.2395, -0.4001), has the smallest, 0.0259.
                        Xz    = new Vector2(-0.2467f, -0.2725f),
                        Euler = new Vector3(4.9503f, 18.6493f, 4.2988f),
                        Scale = 1.1807f,
                        Lift  = 0.0364f,
                        Mesh  = 0
                    },
                    new ShredBit
                    {
                        Xz    = new Vector2(0.3305f, -0.2301f),
                        Euler = new Vector3(11.5343f, 87.1918f, 3.2182f),
                        Scale = 1.2695f,
                        Lift  = 0.0271f,
                        Mesh  = 1
                    },
                    new ShredBit
                    {
                        Xz    = new Vector2(0.2395f, -0.4001f),
                        Euler = new Vector3(5.8859f, 59.6763f, 0.3687f),
                        Scale = 1.1573f,
                        Lift  = 0.0259f,
                        Mesh  = 0
                    },
                    new ShredBit
                    {
                        Xz    = new Vector2(0.2722f, -0.1049f),
                        Euler = new Vector3(-8.8081f, 91.1138f, 0.2945f),
                        Scale = 1.4503f,
                        Lift  = 0.0406f,
                        Mesh  = 1
                    },
                    new ShredBit
                    {
                        Xz    = new Vector2(0.0742f, -0.1084f),
                        Euler = new Vector3(-0.7914f, 50.2098f, -6.3781f),
                        Scale = 1.4131f,
                        Lift  = 0.0517f,
                        Mesh  = 0
                    },
                    new ShredBit
                    {
                        Xz    = new Vector2(-0.1746f, 0.0278f),
                        Euler = new Vector3(1.3652f, 35.1844f, -8.3674f),
                        Scale = 1.4005f,
                        Lift  = 0.0465f,
                        Mesh  = 1
                    },
                    new ShredBit
                    {
                        Xz    = new Vector2(0.1119f, -0.0489f),
                        Euler = new Vector3(-6.4088f, 64.4717f, -8.9277f),
                        Scale = 1.3380f,
                        Lift  = 0.0585f,
                        Mesh  = 1
                    }
            };
        }
    }

}

/*
 * Holds four fixed placement tables, each returned as a new array per call: seventeen MatBit, two
 * MeatBit, sixteen StrandBit and three ShredBit entries. Every entry gives a horizontal Xz offset,
 * an Euler rotation and a Lift; MatBit and MeatBit scale per axis with a Vector3, while StrandBit
 * and ShredBit take one float Scale. All tables but MeatBit pick a Mesh index, which is only 0, 1
 * or 2 here, and all but ShredBit carry a Juicy flag. The methods share no state, so they can be
 * called in any order.
 */
using UnityEngine;

namespace MelleRia;

internal static class Low
{
  /// <summary>
  /// Eight of the seventeen entries are Juicy and nine are not; Mesh 0 appears eight times, Mesh 1
  /// six times and Mesh 2 three times. Lift stays small, from 0.0065 to 0.0124, and each Scale axis
  /// lies between about 0.93 and 1.38.
  /// </summary>
  internal static MatBit[] Mats()
  {
    // The declared length must equal the number of initializers, so adding or removing an entry
    // means changing 17 too or the code will not compile.
    return new MatBit[17]
    {
      new()
      {
        // The first entry sits at Xz (0, 0) and has the largest Y scale, 1.4; the others lie
        // within about 0.3 of it on either axis, with Y rotations between about 17.5 and 71.8.
        Xz = new Vector2(0.0f, 0.0f), Euler = new Vector3(-5.6887f, 42.7227f, 3.3475f),
        Scale = new Vector3(1.2200f, 1.4000f, 1.1249f), Lift = 0.0078f, Mesh = 0, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.1586f, -0.0246f), Euler = new Vector3(5.6908f, 47.8525f, -2.1709f),
        Scale = new Vector3(1.0335f, 1.2756f, 0.9937f), Lift = 0.0083f, Mesh = 0, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.0992f, -0.0515f), Euler = new Vector3(3.8043f, 20.7461f, 2.5897f),
        Scale = new Vector3(1.2607f, 1.3352f, 1.1546f), Lift = 0.0124f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(0.0415f, 0.0541f), Euler = new Vector3(0.3936f, 49.6281f, 0.6734f),
        Scale = new Vector3(1.2817f, 1.3749f, 1.3788f), Lift = 0.0112f, Mesh = 0, Juicy = true
      },
      new()
      {
        Xz = new Vector2(0.0506f, 0.1106f), Euler = new Vector3(1.7481f, 56.3358f, 5.5544f),
        Scale = new Vector3(1.2246f, 1.3242f, 1.2360f), Lift = 0.0115f, Mesh = 2, Juicy = true
      },
      new()
      {
        Xz = new Vector2(-0.2348f, 0.0924f), Euler = new Vector3(-0.4840f, 35.6477f, 6.6136f),
        Scale = new Vector3(1.0318f, 1.1464f, 1.0748f), Lift = 0.0119f, Mesh = 1, Juicy = true
      },
      new()
      {
        Xz = new Vector2(-0.2406f, 0.0362f), Euler = new Vector3(5.8270f, 33.8909f, 4.0422f),
        Scale = new Vector3(1.1278f, 1.1590f, 1.1269f), Lift = 0.0065f, Mesh = 0, Juicy = true
      },
      new()
      {
        Xz = new Vector2(0.1054f, -0.0796f), Euler = new Vector3(-10.8071f, 45.5977f, 9.2275f),
        Scale = new Vector3(1.1295f, 1.3119f, 1.0192f), Lift = 0.0076f, Mesh = 1, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.2983f, 0.0345f), Euler = new Vector3(11.1452f, 17.5034f, -1.0005f),
        Scale = new Vector3(1.0638f, 1.0836f, 1.1229f), Lift = 0.0080f, Mesh = 2, Juicy = true
      },
      new()
      {
        Xz = new Vector2(0.2127f, -0.2212f), Euler = new Vector3(2.0328f, 71.7984f, 5.0949f),
        Scale = new Vector3(1.1614f, 1.0756f, 1.2259f), Lift = 0.0109f, Mesh = 0, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.0127f, -0.2022f), Euler = new Vector3(-9.7458f, 57.8734f, -5.3667f),
        Scale = new Vector3(1.0218f, 1.2169f, 0.9528f), Lift = 0.0097f, Mesh = 0, Juicy = true
      },
      new()
      {
        Xz = new Vector2(0.1960f, -0.0928f), Euler = new Vector3(-5.0536f, 65.5061f, -0.1088f),
        Scale = new Vector3(1.2328f, 1.1965f, 1.2428f), Lift = 0.0091f, Mesh = 1, Juicy = false
      },
      new()
      {
        Xz = new Vector2(0.0541f, -0.1692f), Euler = new Vector3(-5.0777f, 61.4666f, 8.0181f),
        Scale = new Vector3(1.2862f, 1.2522f, 1.2299f), Lift = 0.0122f, Mesh = 0, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.0974f, 0.0078f), Euler = new Vector3(8.3243f, 38.8129f, -5.3126f),
        Scale = new Vector3(1.0271f, 1.3497f, 0.9282f), Lift = 0.0096f, Mesh = 1, Juicy = true
      },
      new()
      {
        Xz = new Vector2(-0.2699f, -0.0341f), Euler = new Vector3(-10.3025f, 20.5011f, 2.4166f),
        Scale = new Vector3(1.1617f, 1.1197f, 1.2413f), Lift = 0.0098f, Mesh = 0, Juicy = true
      },
      new()
      {
        Xz = new Vector2(-0.1193f, 0.1108f), Euler = new Vector3(-7.4469f, 21.3827f, -8.7040f),
        Scale = new Vector3(1.1381f, 1.2724f, 1.2166f), Lift = 0.0108f, Mesh = 1, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.0410f, -0.1205f), Euler = new Vector3(6.2822f, 34.7492f, -0.7874f),
        Scale = new Vector3(1.0594f, 1.3176f, 1.0025f), Lift = 0.0083f, Mesh = 1, Juicy = false
      }
    };
  }

  /// <summary>
  /// Neither entry is Juicy and neither has a Mesh; their Scale axes run from about 0.45 to 0.60,
  /// roughly half the Mats sizes, and the second entry's Lift of 0.0012 is the smallest in the
  /// file.
  /// </summary>
  internal static MeatBit[] Body()
  {
    return new MeatBit[2]
    {
      new()
      {
        // Both tilt on X by about -19.3 and -14.5, and the second has a Y angle of -5.96, the only
        // negative Y rotation among the Mats and Body entries.
        Xz = new Vector2(-0.0607f, 0.0017f), Euler = new Vector3(-19.2556f, 13.7197f, -1.5167f),
        Scale = new Vector3(0.5651f, 0.4937f, 0.6033f), Lift = 0.0074f, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.3008f, 0.1429f), Euler = new Vector3(-14.5214f, -5.9618f, 9.1955f),
        Scale = new Vector3(0.5628f, 0.4492f, 0.5401f), Lift = 0.0012f, Juicy = false
      }
    };
  }

  /// <summary>
  /// Only entry 8 is Juicy; Mesh 2 appears eight times, Mesh 1 five times and Mesh 0 three times.
  /// Lift runs from 0.0317 to 0.0619, several times the Mats range, and Scale from 1.0543 to
  /// 1.5667.
  /// </summary>
  internal static StrandBit[] Strands()
  {
    return new StrandBit[16]
    {
      new()
      {
        // Xz spreads further here than in the other tables, reaching -0.3867 on its second axis in
        // entry 13.
        Xz = new Vector2(0.1204f, -0.1850f), Euler = new Vector3(-5.4457f, 78.4964f, -10.4172f),
        Scale = 1.3661f, Lift = 0.0446f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.0448f, 0.0766f), Euler = new Vector3(-10.5685f, 56.0246f, -1.7628f),
        Scale = 1.2590f, Lift = 0.0474f, Mesh = 0, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.3247f, 0.0319f), Euler = new Vector3(-8.9654f, 19.2293f, 3.2105f), Scale = 1.2707f,
        Lift = 0.0340f, Mesh = 1, Juicy = false
      },
      new()
      {
        Xz = new Vector2(0.1166f, -0.0512f), Euler = new Vector3(-3.4138f, 66.8916f, 1.4705f), Scale = 1.4387f,
        Lift = 0.0498f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.0520f, -0.0936f), Euler = new Vector3(-8.2992f, 53.8021f, 2.3957f), Scale = 1.5361f,
        Lift = 0.0598f, Mesh = 0, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.1556f, -0.1000f), Euler = new Vector3(9.0711f, 39.9415f, -3.1445f), Scale = 1.4782f,
        Lift = 0.0396f, Mesh = 1, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.1526f, 0.0809f), Euler = new Vector3(-11.8660f, 39.6489f, 0.2981f), Scale = 1.1060f,
        Lift = 0.0406f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(0.0833f, -0.2286f), Euler = new Vector3(6.7901f, 60.8633f, 9.6136f), Scale = 1.5667f,
        Lift = 0.0436f, Mesh = 1, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.2237f, -0.0472f), Euler = new Vector3(-0.3915f, 7.2550f, -7.3737f), Scale = 1.4485f,
        Lift = 0.0394f, Mesh = 2, Juicy = true
      },
      new()
      {
        Xz = new Vector2(-0.1090f, 0.0934f), Euler = new Vector3(10.1994f, 25.3529f, 5.2011f), Scale = 1.3256f,
        Lift = 0.0431f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.2928f, 0.1208f), Euler = new Vector3(9.3367f, 0.4771f, 6.8358f), Scale = 1.0543f,
        Lift = 0.0317f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.1812f, 0.2840f), Euler = new Vector3(1.7877f, 15.0562f, -10.1063f), Scale = 1.2663f,
        Lift = 0.0394f, Mesh = 0, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.1948f, 0.0956f), Euler = new Vector3(7.8478f, 42.2136f, 3.7528f), Scale = 1.2911f,
        Lift = 0.0499f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(0.1355f, -0.3867f), Euler = new Vector3(8.9021f, 54.5515f, 11.0706f), Scale = 1.1654f,
        Lift = 0.0355f, Mesh = 1, Juicy = false
      },
      new()
      {
        Xz = new Vector2(0.2096f, -0.3000f), Euler = new Vector3(2.6246f, 57.7825f, 4.1952f), Scale = 1.1944f,
        Lift = 0.0339f, Mesh = 2, Juicy = false
      },
      new()
      {
        Xz = new Vector2(-0.0115f, -0.0559f), Euler = new Vector3(3.0269f, 63.0225f, -9.4778f), Scale = 1.1907f,
        Lift = 0.0619f, Mesh = 1, Juicy = false
      }
    };
  }

  /// <summary>
  /// Three entries with no Juicy flag, one on Mesh 0 and two on Mesh 1; their Lift of 0.0441 to
  /// 0.0554 and Scale of 1.1573 to 1.2695 fall inside the Strands ranges.
  /// </summary>
  internal static ShredBit[] Shreds()
  {
    return new ShredBit[3]
    {
      new()
      {
        // Entries 0 and 2 lie about 0.07 apart in Xz, (0.0742, -0.1084) against (0.1119, -0.0489),
        // with nearly equal Y rotations of 59.0 and 57.3, so they sit close together.
        Xz = new Vector2(0.0742f, -0.1084f), Euler = new Vector3(4.9503f, 58.9948f, 4.2988f), Scale = 1.1807f,
        Lift = 0.0554f, Mesh = 0
      },
      new()
      {
        Xz = new Vector2(-0.1746f, 0.0278f), Euler = new Vector3(11.5343f, 37.7055f, 3.2182f), Scale = 1.2695f,
        Lift = 0.0441f, Mesh = 1
      },
      new()
      {
        Xz = new Vector2(0.1119f, -0.0489f), Euler = new Vector3(5.8859f, 57.3308f, 0.3687f), Scale = 1.1573f,
        Lift = 0.0497f, Mesh = 1
      }
    };
  }
}

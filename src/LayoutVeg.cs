/*
 * Supplies three fixed sets of VegBit placements, of eleven, six and three entries, each with a
 * Kind, a horizontal Xz offset, an Euler rotation and a uniform Scale. The smaller sets reuse Xz
 * and Euler pairs from the eleven-entry set, sometimes with another Kind or Scale. Each call
 * builds a new array, so callers may change the result freely.
 */
using UnityEngine;

namespace MelleRia;

internal static class LayoutVeg
{
  /// <summary>
  /// Three Kind 0, three Kind 1 and five Kind 2 entries; Kind 2 uses Scale 0.5 to 0.64 and a first
  /// Euler angle of 42 to 60, while Kinds 0 and 1 stay at Scale 0.16 to 0.21 and 14 to 28.
  /// </summary>
  internal static VegBit[] Full()
  {
    return new VegBit[11]
    {
      new()
      {
        Kind = 0, Xz = new Vector2(0.2f, 0.12f), Euler = new Vector3(18f, 40f, 12f), Scale = 0.2f
      },
      new()
      {
        Kind = 1, Xz = new Vector2(-0.16f, 0.22f), Euler = new Vector3(22f, 120f, -8f), Scale = 0.18f
      },
      new()
      {
        Kind = 0, Xz = new Vector2(0.1f, -0.28f), Euler = new Vector3(14f, 200f, 16f), Scale = 0.21f
      },
      new()
      {
        Kind = 1, Xz = new Vector2(0.22f, -0.2f), Euler = new Vector3(28f, 230f, -6f), Scale = 0.17f
      },
      new()
      {
        Kind = 0, Xz = new Vector2(-0.28f, -0.1f), Euler = new Vector3(16f, 300f, 10f), Scale = 0.19f
      },
      new()
      {
        Kind = 1, Xz = new Vector2(0.04f, 0.3f), Euler = new Vector3(24f, 80f, 8f), Scale = 0.16f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(0.26f, 0f), Euler = new Vector3(48f, 20f, 14f), Scale = 0.62f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(-0.08f, -0.24f), Euler = new Vector3(55f, 160f, -10f), Scale = 0.58f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(-0.22f, 0.08f), Euler = new Vector3(42f, 250f, 18f), Scale = 0.64f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(0.12f, 0.22f), Euler = new Vector3(60f, 100f, -8f), Scale = 0.55f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(0f, -0.08f), Euler = new Vector3(50f, 200f, 12f), Scale = 0.5f
      }
    };
  }

  /// <summary>
  /// Each entry takes its Xz and Euler from Full entries 1, 2, 4, 7, 8 and 10 in turn; entry 0
  /// turns Full's Kind 1 into Kind 0, and entry 4 lowers Scale from 0.64 to 0.62.
  /// </summary>
  internal static VegBit[] Half()
  {
    return new VegBit[6]
    {
      new()
      {
        Kind = 0, Xz = new Vector2(-0.16f, 0.22f), Euler = new Vector3(22f, 120f, -8f), Scale = 0.18f
      },
      new()
      {
        Kind = 1, Xz = new Vector2(0.1f, -0.28f), Euler = new Vector3(14f, 200f, 16f), Scale = 0.2f
      },
      new()
      {
        Kind = 0, Xz = new Vector2(-0.28f, -0.1f), Euler = new Vector3(16f, 300f, 10f), Scale = 0.18f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(-0.08f, -0.24f), Euler = new Vector3(55f, 160f, -10f), Scale = 0.58f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(-0.22f, 0.08f), Euler = new Vector3(42f, 250f, 18f), Scale = 0.62f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(0f, -0.08f), Euler = new Vector3(50f, 200f, 12f), Scale = 0.5f
      }
    };
  }

  /// <summary>
  /// One entry of each Kind; entries 0 and 2 reuse Full positions and rotations at smaller Scale,
  /// while entry 1 sits at Full entry 10's Xz with a rotation of its own.
  /// </summary>
  internal static VegBit[] Low()
  {
    return new VegBit[3]
    {
      new()
      {
        Kind = 0, Xz = new Vector2(-0.16f, 0.22f), Euler = new Vector3(22f, 120f, -8f), Scale = 0.17f
      },
      new()
      {
        Kind = 1, Xz = new Vector2(0f, -0.08f), Euler = new Vector3(18f, 210f, 8f), Scale = 0.16f
      },
      new()
      {
        Kind = 2, Xz = new Vector2(-0.22f, 0.08f), Euler = new Vector3(42f, 250f, 18f), Scale = 0.56f
      }
    };
  }
}

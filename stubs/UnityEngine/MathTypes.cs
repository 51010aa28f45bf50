// Stand-in for the Unity engine: Mathf, Bounds, Rect, Color and Random.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) { return MathF.Abs(f); }
        public static float Sqrt(float f) { return MathF.Sqrt(f); }
        public static float Exp(float power) { return MathF.Exp(power); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static int FloorToInt(float f) { return (int)MathF.Floor(f); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
    }

    /// <summary>An axis-aligned box kept as centre and extents (half the size).</summary>
    public struct Bounds
    {
        private Vector3 _center, _extents;

        public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

        /// <summary>
        /// Read-only in this stub, unlike Unity's Bounds, whose center, extents and size have
        /// setters; only Encapsulate changes a box here.
        /// </summary>
        public Vector3 center { get { return _center; } }
        public Vector3 extents { get { return _extents; } }
        public Vector3 size { get { return _extents * 2f; } }
        public Vector3 min { get { return _center - _extents; } }
        public Vector3 max { get { return _center + _extents; } }

        private void SetMinMax(Vector3 lo, Vector3 hi)
        {
            _extents = (hi - lo) * 0.5f;
            _center = lo + _extents;
        }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

        public void Encapsulate(Bounds b)
        {
            Encapsulate(b.min);
            Encapsulate(b.max);
        }
    }

    /// <summary>x and y are the lower-left corner, in pixels for texture reads.</summary>
    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }

        public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
        public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
    }

    /// <summary>Named by the layout tables' usings; nothing draws random numbers.</summary>
    public static class Random
    {
    }
}

// Stand-in for the Unity engine: textures held as CPU pixel arrays (row 0 at the bottom), render
// targets, pixel blits, PNG loading (decoded by the StbImageSharp package) and sprites.
using System;
using StbImageSharp;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGBA32
    }

    public enum RenderTextureFormat
    {
        ARGB32
    }

    public enum TextureWrapMode
    {
        Repeat,
        Clamp
    }

    public enum FilterMode
    {
        Bilinear,
        Trilinear
    }

    public class Texture : Object
    {
        /// <summary>Row-major from the bottom row up: pixel (x, y) is at y * width + x.</summary>
        internal Color[] pixels = new Color[0];

        public int width { get; private set; }
        public int height { get; private set; }
        public TextureWrapMode wrapMode { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public int anisoLevel { get; set; } = 1;

        internal void Resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        internal Color Pixel(int x, int y)
        {
            if (wrapMode == TextureWrapMode.Clamp)
            {
                x = Mathf.Clamp(x, 0, width - 1);
                y = Mathf.Clamp(y, 0, height - 1);
            }
            else
            {
                x = ((x % width) + width) % width;
                y = ((y % height) + height) % height;
            }
            return pixels[y * width + x];
        }
    }

    public sealed class Texture2D : Texture
    {
        /// <summary>The stand-in keeps no mip levels or pixel format; pixels are full-precision colours.</summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); }

        public bool isReadable { get; internal set; } = true;

        private void CheckReadable()
        {
            if (!isReadable) throw new InvalidOperationException("Texture '" + name + "' is not readable.");
        }

        public Color[] GetPixels()
        {
            CheckReadable();
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            CheckReadable();
            if (colors.Length != pixels.Length) throw new ArgumentException("Array size must be at least width*height");
            pixels = (Color[])colors.Clone();
        }

        /// <summary>Samples at normalized coordinates, blending the four nearest pixel centres.</summary>
        public Color GetPixelBilinear(float u, float v)
        {
            CheckReadable();
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
            float tx = fx - x, ty = fy - y;
            Color bottom = Pixel(x, y) * (1f - tx) + Pixel(x + 1, y) * tx;
            Color top = Pixel(x, y + 1) * (1f - tx) + Pixel(x + 1, y + 1) * tx;
            return bottom * (1f - ty) + top * ty;
        }

        /// <summary>Copies a pixel rectangle of the active render texture to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            CheckReadable();
            RenderTexture rt = RenderTexture.active;
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < 0 || sy < 0 || sx >= rt.width || sy >= rt.height || dx >= width || dy >= height) continue;
                    pixels[dy * width + dx] = rt.pixels[sy * rt.width + sx];
                }
            }
        }

        /// <summary>Nothing is uploaded; with makeNoLongerReadable the CPU copy can no longer be read.</summary>
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
            CheckReadable();
            if (makeNoLongerReadable) isReadable = false;
        }
    }

    public sealed class RenderTexture : Texture
    {
        private RenderTexture(int w, int h) { Resize(w, h); }

        public static RenderTexture active { get; set; }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format)
        {
            return new RenderTexture(width, height) { name = "TempBuffer" };
        }

        public static void ReleaseTemporary(RenderTexture temp) { DestroyImmediate(temp); }
    }

    public static class Graphics
    {
        /// <summary>Copies the source's pixels into dest, nearest pixel when the sizes differ; readable or not.</summary>
        public static void Blit(Texture source, RenderTexture dest)
        {
            for (int y = 0; y < dest.height; y++)
            {
                for (int x = 0; x < dest.width; x++)
                {
                    dest.pixels[y * dest.width + x] = source.pixels[y * source.height / dest.height * source.width + x * source.width / dest.width];
                }
            }
        }
    }

    public static class ImageConversion
    {
        /// <summary>Decodes a PNG (or other image StbImageSharp reads) into tex, resizing it; false when the data cannot be decoded.</summary>
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable = false)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            tex.Resize(image.Width, image.Height);
            for (int y = 0; y < image.Height; y++)
            {
                // The decoder's first row is the top of the image; the texture's is the bottom.
                int src = (image.Height - 1 - y) * image.Width * 4;
                for (int x = 0; x < image.Width; x++, src += 4)
                {
                    tex.pixels[y * image.Width + x] = new Color(image.Data[src] / 255f, image.Data[src + 1] / 255f, image.Data[src + 2] / 255f, image.Data[src + 3] / 255f);
                }
            }
            tex.isReadable = !markNonReadable;
            return true;
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}

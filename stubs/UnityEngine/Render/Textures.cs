// Stand-in for UnityEngine.Texture/Texture2D/RenderTexture (Unity engine, not available here): pixels kept in memory, GetPixel wraps, nothing is drawn.
using System;

namespace UnityEngine
{
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        private Color[] pixels;
        public TextureFormat format { get; private set; }
        public int applyCount;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = Math.Max(1, width);
            this.height = Math.Max(1, height);
            format = textureFormat;
            pixels = new Color[this.width * this.height];
        }

        private int Wrap(int v, int size)
        {
            if (wrapMode == TextureWrapMode.Clamp) return Math.Clamp(v, 0, size - 1);
            int m = v % size;
            return m < 0 ? m + size : m;
        }

        public Color GetPixel(int x, int y) { return pixels[Wrap(y, height) * width + Wrap(x, width)]; }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            pixels[y * width + x] = color;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length != pixels.Length) throw new ArgumentException("SetPixels: array size does not match the texture");
            Array.Copy(colors, pixels, pixels.Length);
        }

        /// <summary>
        /// Only counts calls; Unity uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { applyCount++; }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { applyCount++; }

        // Nothing is rendered, so the read area comes out blank (transparent black).
        public void ReadPixels(Rect source, int destX, int destY)
        {
            // The whole texture is cleared and the source rect and destination are ignored; Unity
            // copies only that area from the active render target to destX, destY.
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Color.clear;
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth;
        public RenderTextureFormat format;
        public RenderTextureReadWrite readWrite;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth, format, RenderTextureReadWrite.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            this.width = width; this.height = height; this.depth = depth; this.format = format; this.readWrite = readWrite;
        }

        public void Release() { } // no GPU memory here
    }
}

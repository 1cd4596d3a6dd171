// Stand-in for UnityEngine.ImageConversion (Unity engine, not available here): EncodeToPNG writes a real RGBA8 PNG of the texture's pixels.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public static class ImageConversion
    {
        /// <summary>
        /// The output is always an 8-bit RGBA PNG built from GetPixel values; Unity leaves out
        /// alpha for an RGB24 texture.
        /// </summary>
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            int w = tex.width, h = tex.height;
            var rgba = new byte[w * h * 4];
            for (int row = 0; row < h; row++)
            {
                int y = h - 1 - row; // PNG rows go top-down, texture rows bottom-up
                for (int x = 0; x < w; x++)
                {
                    Color c = tex.GetPixel(x, y);
                    int i = (row * w + x) * 4;
                    rgba[i] = ToByte(c.r); rgba[i + 1] = ToByte(c.g); rgba[i + 2] = ToByte(c.b); rgba[i + 3] = ToByte(c.a);
                }
            }
            return Png.Encode(w, h, rgba);
        }

        private static byte ToByte(float v) { return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f); }
    }

    internal static class Png
    {
        private static uint[] crcTable;

        // rgba: width*height*4 bytes, rows top-down.
        public static byte[] Encode(int width, int height, byte[] rgba)
        {
            var output = new MemoryStream();
            output.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);

            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width);
            WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8;  // bit depth
            ihdr[9] = 6;  // colour type RGBA
            ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0;
            WriteChunk(output, "IHDR", ihdr);

            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                int stride = width * 4;
                for (int row = 0; row < height; row++)
                {
                    z.WriteByte(0); // filter: none
                    z.Write(rgba, row * stride, stride);
                }
            }
            WriteChunk(output, "IDAT", raw.ToArray());
            WriteChunk(output, "IEND", Array.Empty<byte>());
            return output.ToArray();
        }

        public static byte[] Blank(int width, int height) { return Encode(width, height, new byte[width * height * 4]); }

        private static void WriteChunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4];
            WriteBE(len, 0, (uint)data.Length);
            s.Write(len, 0, 4);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Buffer.BlockCopy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            var crc = new byte[4];
            WriteBE(crc, 0, Crc32(body));
            s.Write(crc, 0, 4);
        }

        private static void WriteBE(byte[] b, int o, uint v)
        {
            b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v;
        }

        private static uint Crc32(byte[] data)
        {
            if (crcTable == null)
            {
                var t = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[n] = c;
                }
                crcTable = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in data) crc = crcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return crc ^ 0xFFFFFFFFu;
        }
    }
}

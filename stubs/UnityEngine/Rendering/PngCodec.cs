// Stand-in for the image codec behind Texture2D.EncodeToPNG/LoadImage: PNG write and read, JPEG size read.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    internal static class PngCodec
    {
        static readonly byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
        static readonly uint[] crcTable = MakeCrcTable();

        static uint[] MakeCrcTable()
        {
            var table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        static uint Crc(byte[] data, int offset, int count)
        {
            uint c = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++) c = crcTable[(c ^ data[i]) & 0xFF] ^ (c >> 8);
            return c ^ 0xFFFFFFFFu;
        }

        static void WriteInt(Stream s, uint v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static uint ReadInt(byte[] d, int at) { return (uint)(d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]); }

        static void WriteChunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, (uint)data.Length);
            byte[] typed = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, typed, 0);
            Buffer.BlockCopy(data, 0, typed, 4, data.Length);
            s.Write(typed, 0, typed.Length);
            WriteInt(s, Crc(typed, 0, typed.Length));
        }

        /// <summary>8-bit RGBA (or RGB) PNG; texture row 0 is the bottom, PNG row 0 the top.</summary>
        internal static byte[] Encode(int width, int height, Color32[] pixels, bool alpha)
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color32 p = pixels[y * width + x];
                    raw.WriteByte(p.r); raw.WriteByte(p.g); raw.WriteByte(p.b);
                    if (alpha) raw.WriteByte(p.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);

            var header = new MemoryStream();
            WriteInt(header, (uint)width);
            WriteInt(header, (uint)height);
            header.Write(new byte[] { 8, (byte)(alpha ? 6 : 2), 0, 0, 0 }, 0, 5);

            var png = new MemoryStream();
            png.Write(signature, 0, signature.Length);
            WriteChunk(png, "IHDR", header.ToArray());
            WriteChunk(png, "IDAT", packed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// True for PNG data. The pixels are decoded for 8-bit grey, RGB, palette, grey+alpha and RGBA images that are
        /// not interlaced; for other PNGs only the size is read and pixels is null.
        /// </summary>
        internal static bool TryDecode(byte[] data, out int width, out int height, out Color32[] pixels)
        {
            width = height = 0;
            pixels = null;
            if (data == null || data.Length < 33) return false;
            for (int i = 0; i < signature.Length; i++)
                if (data[i] != signature[i]) return false;

            int depth = 0, colorType = 0, interlace = 0;
            byte[] palette = null, transparency = null;
            var idat = new MemoryStream();
            for (int at = 8; at + 8 <= data.Length;)
            {
                int length = (int)ReadInt(data, at);
                string type = Encoding.ASCII.GetString(data, at + 4, 4);
                int body = at + 8;
                if (length < 0 || body + length > data.Length) break;
                if (type == "IHDR")
                {
                    width = (int)ReadInt(data, body);
                    height = (int)ReadInt(data, body + 4);
                    depth = data[body + 8];
                    colorType = data[body + 9];
                    interlace = data[body + 12];
                }
                else if (type == "PLTE") palette = Sub(data, body, length);
                else if (type == "tRNS") transparency = Sub(data, body, length);
                else if (type == "IDAT") idat.Write(data, body, length);
                else if (type == "IEND") break;
                at = body + length + 4;
            }
            if (width <= 0 || height <= 0) return false;

            int channels = colorType == 0 || colorType == 3 ? 1 : colorType == 2 ? 3 : colorType == 4 ? 2 : colorType == 6 ? 4 : 0;
            if (depth != 8 || interlace != 0 || channels == 0 || (colorType == 3 && palette == null)) return true;

            byte[] raw;
            try
            {
                idat.Position = 0;
                var inflated = new MemoryStream();
                using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(inflated);
                raw = inflated.ToArray();
            }
            catch (InvalidDataException)
            {
                return true;
            }
            int stride = width * channels;
            if (raw.Length < (stride + 1) * height) return true;

            var rows = Unfilter(raw, width, height, channels);
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int src = y * stride, dst = (height - 1 - y) * width;
                for (int x = 0; x < width; x++, src += channels)
                    pixels[dst + x] = ToColor(rows, src, colorType, palette, transparency);
            }
            return true;
        }

        static byte[] Sub(byte[] d, int at, int count)
        {
            var r = new byte[count];
            Buffer.BlockCopy(d, at, r, 0, count);
            return r;
        }

        static byte[] Unfilter(byte[] raw, int width, int height, int bpp)
        {
            int stride = width * bpp;
            var rows = new byte[stride * height];
            for (int y = 0; y < height; y++)
            {
                int filter = raw[y * (stride + 1)], src = y * (stride + 1) + 1, dst = y * stride;
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? rows[dst + i - bpp] : 0;
                    int b = y > 0 ? rows[dst - stride + i] : 0;
                    int c = i >= bpp && y > 0 ? rows[dst - stride + i - bpp] : 0;
                    int predictor;
                    switch (filter)
                    {
                        case 1: predictor = a; break;
                        case 2: predictor = b; break;
                        case 3: predictor = (a + b) / 2; break;
                        case 4:
                            int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                            predictor = pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
                            break;
                        default: predictor = 0; break;
                    }
                    rows[dst + i] = (byte)(raw[src + i] + predictor);
                }
            }
            return rows;
        }

        static Color32 ToColor(byte[] rows, int at, int colorType, byte[] palette, byte[] transparency)
        {
            switch (colorType)
            {
                case 0: return new Color32(rows[at], rows[at], rows[at], 255);
                case 2: return new Color32(rows[at], rows[at + 1], rows[at + 2], 255);
                case 3:
                    int i = rows[at];
                    if (i * 3 + 2 >= palette.Length) return new Color32(0, 0, 0, 255);
                    byte alpha = transparency != null && i < transparency.Length ? transparency[i] : (byte)255;
                    return new Color32(palette[i * 3], palette[i * 3 + 1], palette[i * 3 + 2], alpha);
                case 4: return new Color32(rows[at], rows[at], rows[at], rows[at + 1]);
                default: return new Color32(rows[at], rows[at + 1], rows[at + 2], rows[at + 3]);
            }
        }

        /// <summary>The size from a JPEG's start-of-frame segment.</summary>
        internal static bool TryReadJpegSize(byte[] data, out int width, out int height)
        {
            width = height = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8) return false;
            for (int at = 2; at + 9 < data.Length;)
            {
                if (data[at] != 0xFF) return false;
                int marker = data[at + 1];
                if (marker == 0xFF) { at++; continue; }
                int length = data[at + 2] << 8 | data[at + 3];
                bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (startOfFrame)
                {
                    height = data[at + 5] << 8 | data[at + 6];
                    width = data[at + 7] << 8 | data[at + 8];
                    return width > 0 && height > 0;
                }
                at += 2 + length;
            }
            return false;
        }
    }
}

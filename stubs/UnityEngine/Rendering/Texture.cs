// Stand-in for UnityEngine.Texture and Texture2D: textures keep their pixels; PNG and JPEG are encoded and decoded by SkiaSharp.
using System;
using SkiaSharp;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        protected Texture() { }

        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }

    public class Texture2D : Texture
    {
        // What a fresh Unity texture holds before anything is written to it.
        static readonly Color32 blank = new Color32(205, 205, 205, 205);

        int w, h;
        Color32[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.format = format;
            Allocate(width, height);
        }

        public TextureFormat format { get; private set; }
        public override int width { get { return w; } }
        public override int height { get { return h; } }

        void Allocate(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color32[w * h];
            Color32 fill = Stored(blank);
            for (int i = 0; i < pixels.Length; i++) pixels[i] = fill;
        }

        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy.pixels = (Color32[])pixels.Clone();
            return copy;
        }

        bool HasAlpha { get { return format != TextureFormat.RGB24; } }

        Color32 Stored(Color c)
        {
            Color32 p = c;
            if (!HasAlpha) p.a = 255;
            return p;
        }

        // Coordinates outside the texture repeat, as with Unity's default wrap mode.
        public Color GetPixel(int x, int y)
        {
            if (w == 0 || h == 0) return new Color(0f, 0f, 0f, 0f);
            x = ((x % w) + w) % w;
            y = ((y % h) + h) % h;
            return pixels[y * w + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            pixels[y * w + x] = Stored(color);
        }

        /// <summary>Rows from the bottom up, left to right.</summary>
        public Color[] GetPixels()
        {
            var result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++) result[i] = pixels[i];
            return result;
        }

        public void SetPixels(Color[] colors)
        {
            if (colors == null || colors.Length < pixels.Length)
            {
                Debug.LogError("SetPixels called with invalid number of pixels in the array");
                return;
            }
            for (int i = 0; i < pixels.Length; i++) pixels[i] = Stored(colors[i]);
        }

        /// <summary>Uploads to the graphics card in Unity; the pixels here are already where they are read from.</summary>
        public void Apply() { }

        /// <summary>New size; the old contents are not kept.</summary>
        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        /// <summary>Texture row 0 is the bottom, image row 0 the top.</summary>
        public byte[] EncodeToPNG()
        {
            using (var bitmap = new SKBitmap(new SKImageInfo(w, h, SKColorType.Rgba8888, SKAlphaType.Unpremul)))
            {
                var colors = new SKColor[w * h];
                for (int i = 0; i < colors.Length; i++)
                {
                    Color32 p = pixels[(h - 1 - i / w) * w + i % w];
                    colors[i] = new SKColor(p.r, p.g, p.b, p.a);
                }
                bitmap.Pixels = colors;
                return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
            }
        }

        /// <summary>Takes the size and pixels of PNG or JPEG data.</summary>
        public bool LoadImage(byte[] data)
        {
            using (SKCodec codec = data == null ? null : SKCodec.Create(SKData.CreateCopy(data)))
            {
                if (codec == null) return false;
                var info = new SKImageInfo(codec.Info.Width, codec.Info.Height, SKColorType.Rgba8888, SKAlphaType.Unpremul);
                using (SKBitmap bitmap = SKBitmap.Decode(codec, info))
                {
                    if (bitmap == null) return false;
                    format = codec.EncodedFormat == SKEncodedImageFormat.Png ? TextureFormat.ARGB32 : TextureFormat.RGB24;
                    Allocate(info.Width, info.Height);
                    SKColor[] decoded = bitmap.Pixels;
                    for (int i = 0; i < decoded.Length; i++)
                        pixels[(h - 1 - i / w) * w + i % w] = new Color32(decoded[i].Red, decoded[i].Green, decoded[i].Blue, decoded[i].Alpha);
                }
            }
            return true;
        }
    }
}

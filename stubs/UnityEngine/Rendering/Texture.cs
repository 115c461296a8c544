// Stand-in for UnityEngine.Texture and Texture2D: textures keep their pixels; PNG is encoded and decoded for real.
using System;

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

        public byte[] EncodeToPNG() { return PngCodec.Encode(w, h, pixels, HasAlpha); }

        /// <summary>Takes the size and pixels of PNG data (8-bit, not interlaced); of JPEG and other PNG data only the size.</summary>
        public bool LoadImage(byte[] data)
        {
            int width, height;
            Color32[] decoded;
            if (PngCodec.TryDecode(data, out width, out height, out decoded))
            {
                format = TextureFormat.ARGB32;
                Allocate(width, height);
                if (decoded != null) pixels = decoded;
                return true;
            }
            if (PngCodec.TryReadJpegSize(data, out width, out height))
            {
                format = TextureFormat.RGB24;
                Allocate(width, height);
                return true;
            }
            return false;
        }
    }
}

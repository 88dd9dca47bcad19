// Stand-in for the Unity engine's media types (Animator, AudioSource, AudioClip, Texture2D,
// Sprite, WWW): only the members the scripts call. Textures encode and decode PNG through
// System.Drawing; WWW reads file:// addresses.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        /// <summary>
        /// The trigger is ignored and nothing is recorded. In Unity it sets a trigger parameter
        /// that the animator's state machine consumes.
        /// </summary>
        public void SetTrigger(string name) { }
    }

    public class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

        public bool SetData(float[] values, int offsetSamples)
        {
            Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels));
            return true;
        }

        /// <summary>Fills the whole array with interleaved samples; a read past the end wraps to the start.</summary>
        public bool GetData(float[] values, int offsetSamples)
        {
            if (data.Length == 0) return false;
            for (int i = 0; i < values.Length; i++) values[i] = data[(offsetSamples * channels + i) % data.Length];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        float _volume = 1f;
        public AudioClip clip;
        public float volume { get => _volume; set => _volume = Math.Max(0f, Math.Min(1f, value)); }
        /// <summary>
        /// Play only sets the flag and makes no sound, and isPlaying stays true until Stop. In
        /// Unity it turns false once a non-looping clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    /// <summary>Pixel (0, 0) is the bottom left corner, as in the engine.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        /// <summary>
        /// The format and mipChain arguments are ignored, and every texture keeps one Color per
        /// pixel.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
        }
        public Color GetPixel(int x, int y) => pixels[Math.Max(0, Math.Min(height - 1, y)) * width + Math.Max(0, Math.Min(width - 1, x))];
        /// <summary>
        /// This does nothing here because pixels are read straight from the array. Unity uploads
        /// the changes to the GPU.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            using (var bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        var c = pixels[y * width + x];
                        bmp.SetPixel(x, height - 1 - y, System.Drawing.Color.FromArgb(To8(c.a), To8(c.r), To8(c.g), To8(c.b)));
                    }
                using (var ms = new MemoryStream())
                {
                    bmp.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }
        }

        internal static Texture2D Decode(byte[] bytes)
        {
            using (var ms = new MemoryStream(bytes))
            using (var bmp = new Bitmap(ms))
            {
                var tex = new Texture2D(bmp.Width, bmp.Height);
                for (int y = 0; y < bmp.Height; y++)
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        var c = bmp.GetPixel(x, bmp.Height - 1 - y);
                        tex.pixels[y * bmp.Width + x] = new Color(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f);
                    }
                return tex;
            }
        }

        static int To8(float f) => (int)Math.Round(Math.Max(0f, Math.Min(1f, f)) * 255);
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is ignored here; Unity stores it in the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    /// <summary>Reads a file:// address at once; a coroutine that yields it waits one frame.</summary>
    public class WWW : YieldInstruction, IDisposable
    {
        readonly byte[] data = new byte[0];
        public string error { get; }
        public bool isDone => true;

        public WWW(string url)
        {
            try
            {
                var uri = new Uri(url);
                if (!uri.IsFile) throw new NotSupportedException("only file:// addresses are read here");
                data = File.ReadAllBytes(uri.LocalPath);
            }
            catch (Exception e) { error = e.Message; }
        }

        public byte[] bytes => data;
        public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        public Texture2D texture
        {
            get
            {
                try { return Texture2D.Decode(data); }
                catch (Exception) { return new Texture2D(8, 8); }
            }
        }
        public void Dispose() { }
    }
}

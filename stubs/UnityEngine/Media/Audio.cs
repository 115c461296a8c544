// Stand-in for UnityEngine.AudioSource, AudioClip, AudioListener and AudioType: clips read from WAV data; nothing is heard.
using System;
using System.Text;

namespace UnityEngine
{
    public enum AudioType
    {
        UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24,
    }

    public sealed class AudioClip : Object
    {
        /// <summary>The encoded file the clip was made from (the WWW stand-in fills it).</summary>
        internal byte[] data;

        internal AudioClip() { }

        public int channels { get; private set; }
        public int frequency { get; private set; }
        public int samples { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>Reads channels, frequency and the sample count from the RIFF/WAVE chunks of data.</summary>
        internal void ReadWav()
        {
            channels = frequency = samples = 0;
            byte[] d = data;
            if (d == null || d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE") return;
            int blockAlign = 0;
            for (int at = 12; at + 8 <= d.Length;)
            {
                string id = Encoding.ASCII.GetString(d, at, 4);
                int size = BitConverter.ToInt32(d, at + 4);
                int body = at + 8;
                if (size < 0) return;
                if (id == "fmt " && body + 16 <= d.Length)
                {
                    channels = BitConverter.ToInt16(d, body + 2);
                    frequency = BitConverter.ToInt32(d, body + 4);
                    blockAlign = BitConverter.ToInt16(d, body + 12);
                }
                else if (id == "data" && blockAlign > 0)
                {
                    samples = Math.Min(size, d.Length - body) / blockAlign;
                    return;
                }
                at = body + size + (size & 1);
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>True from Play until Stop or Pause (a clip's end is not simulated).</summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public sealed class AudioListener : Behaviour { }
}

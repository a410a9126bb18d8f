// Stand-in for the Unity engine: audio and video. Nothing is decoded or heard: a source plays for
// its clip's length (read from the Ogg file), and a video plays once its file is there.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>The length of an Ogg Vorbis file: the last page's granule position over the sample rate.</summary>
        internal static AudioClip FromOgg(string name, byte[] data)
        {
            var clip = new AudioClip { name = name };
            string text = Encoding.ASCII.GetString(data ?? new byte[0]);
            int header = text.IndexOf("\u0001vorbis", StringComparison.Ordinal), last = text.LastIndexOf("OggS", StringComparison.Ordinal);
            if (header >= 0 && last >= 0 && header + 16 <= data.Length && last + 14 <= data.Length)
            {
                int rate = BitConverter.ToInt32(data, header + 12);
                long granule = BitConverter.ToInt64(data, last + 6);
                if (rate > 0) clip.length = (float)granule / rate;
            }
            return clip;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public Audio.AudioMixerGroup outputAudioMixerGroup;
        public float volume = 1;
        [NonSerialized] double startedAt = -1;

        public bool isPlaying { get { return startedAt >= 0 && clip != null && World.realtime - startedAt < clip.length; } }
        public void Play() { startedAt = World.realtime; }
    }

    public class AudioListener : Behaviour { }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public Dictionary<string, float> parameters = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object { }

    public class VideoPlayer : Behaviour
    {
        public string url;
        public VideoClip clip;
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare() { isPrepared = clip != null || (url != null && File.Exists(url)); }
        public void Play()
        {
            if (!isPrepared) Prepare();
            isPlaying = isPrepared;
        }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
    }
}

// Stand-in for UnityEngine.AudioClip, AudioSource and UnityEngine.Audio.AudioMixer: nothing is
// heard. A source plays its clip for the clip's length in unscaled time; a mixer keeps its parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            m_Name = name;
            this.length = length;
        }

        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        bool m_Playing;
        float m_StartTime;

        public bool isPlaying => m_Playing && clip != null && (loop || Time.s_UnscaledTime - m_StartTime < clip.length);

        public void Play()
        {
            m_Playing = true;
            m_StartTime = Time.s_UnscaledTime;
        }

        public void Stop() => m_Playing = false;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => m_Parameters.TryGetValue(name, out value);
    }
}

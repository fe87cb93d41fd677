// Stand-in for Unity's UnityEngine.AudioSource, AudioClip and UnityEngine.Audio.AudioMixer (the engine is not
// on this machine): no sound is made; a source counts as playing for its clip's length (divided by its pitch)
// in unscaled game time, or until stopped when it loops, and a mixer keeps the values of its exposed parameters.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        [SerializeField] int m_Samples;
        [SerializeField] int m_Channels = 1;
        [SerializeField] int m_Frequency = 44100;

        AudioClip() { }

        /// <summary>
        /// Here stream is ignored; in Unity it makes a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, m_Samples = lengthSamples, m_Channels = channels, m_Frequency = frequency };

        public float length => m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f;
        public int samples => m_Samples;
        public int channels => m_Channels;
        public int frequency => m_Frequency;
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] float m_Pitch = 1f;
        [SerializeField] bool m_Loop;

        bool m_Playing;
        float m_PlayStart;
        float m_OneShotsEnd = float.NegativeInfinity;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public float pitch { get => m_Pitch; set => m_Pitch = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }

        float Duration(AudioClip c) => c == null ? 0f : m_Pitch == 0f ? float.PositiveInfinity : c.length / Mathf.Abs(m_Pitch);

        public bool isPlaying
        {
            get
            {
                if (!isActiveAndEnabled) return false;
                float now = Time.unscaledTime;
                bool main = m_Playing && m_Clip != null && (m_Loop || now - m_PlayStart < Duration(m_Clip));
                return main || now < m_OneShotsEnd;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Playing = true;
            m_PlayStart = Time.unscaledTime;
        }

        public void Stop()
        {
            m_Playing = false;
            m_OneShotsEnd = float.NegativeInfinity;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null || !isActiveAndEnabled) return;
            m_OneShotsEnd = Mathf.Max(m_OneShotsEnd, Time.unscaledTime + Duration(clip));
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Exposed = new Dictionary<string, float>();

        /// <summary>
        /// Every name is stored and true is returned here, unlike Unity, which returns false for a
        /// name that is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            m_Exposed[name] = value;
            return true;
        }

        /// <summary>
        /// A name not yet set gives false here, whereas Unity returns true with an exposed
        /// parameter's current value.
        /// </summary>
        public bool GetFloat(string name, out float value) => m_Exposed.TryGetValue(name, out value);
    }
}

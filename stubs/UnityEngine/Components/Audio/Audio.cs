// Stand-in for UnityEngine's audio types (engine not available): no sound is made; a playing source's time runs
// until its clip's length.
using System;

namespace UnityEngine
{
    /// <summary>How a 3D sound fades with distance.</summary>
    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    /// <summary>Which of a source's curves is set.</summary>
    public enum AudioSourceCurveType
    {
        CustomRolloff = 0,
        SpatialBlend = 1,
        ReverbZoneMix = 2,
        Spread = 3
    }

    /// <summary>Sound data: the stand-in keeps only its length.</summary>
    public class AudioClip : Object
    {
        private int m_Samples = 44100;
        private int m_Frequency = 44100;
        private int m_Channels = 1;

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.m_Samples = lengthSamples;
            clip.m_Channels = channels;
            clip.m_Frequency = frequency;
            return clip;
        }
    }

    /// <summary>The listener: global volume and pause.</summary>
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;

        public static bool pause { get; set; }
    }

    /// <summary>A sound source: clip and settings; while playing, its time runs in real time until the clip ends.</summary>
    public class AudioSource : Behaviour
    {
        private bool m_Playing;
        private bool m_Paused;

        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public float pitch { get; set; } = 1f;

        public bool loop { get; set; }

        public bool playOnAwake { get; set; } = true;

        public bool ignoreListenerPause { get; set; }

        public float spatialBlend { get; set; }

        public float panStereo { get; set; }

        public float spread { get; set; }

        public float dopplerLevel { get; set; } = 1f;

        public float minDistance { get; set; } = 1f;

        public float maxDistance { get; set; } = 500f;

        public AudioRolloffMode rolloffMode { get; set; }

        public float time { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public void Play()
        {
            m_Playing = clip != null;
            m_Paused = false;
            time = 0f;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            time = 0f;
        }

        public void Pause()
        {
            m_Paused = m_Playing;
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        public void SetCustomCurve(AudioSourceCurveType type, AnimationCurve curve)
        {
        }

        internal override void EngineUpdate()
        {
            if (!isPlaying || (AudioListener.pause && !ignoreListenerPause))
            {
                return;
            }
            if (clip == null)
            {
                Stop();
                return;
            }
            time += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (time >= clip.length)
            {
                if (loop && clip.length > 0f)
                {
                    time %= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}

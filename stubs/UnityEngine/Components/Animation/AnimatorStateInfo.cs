// Stand-in for UnityEngine's AnimatorStateInfo and AnimatorClipInfo (engine not available): plain snapshots of the Animator stand-in's state.
namespace UnityEngine
{
    /// <summary>A snapshot of a layer's state: name hashes, time and length.</summary>
    public struct AnimatorStateInfo
    {
        private readonly int m_FullPath;
        private readonly int m_ShortName;
        private readonly float m_NormalizedTime;
        private readonly float m_Length;
        private readonly float m_Speed;
        private readonly bool m_Loop;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float normalizedTime, float length, float speed, bool loop)
        {
            m_FullPath = fullPathHash;
            m_ShortName = shortNameHash;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
            m_Loop = loop;
        }

        public int shortNameHash { get { return m_ShortName; } }

        /// <summary>Time in clip lengths: the integer part counts the loops, not clamped at 1.</summary>
        public float normalizedTime { get { return m_NormalizedTime; } }

        public float length { get { return m_Length; } }

        public bool loop { get { return m_Loop; } }

        /// <summary>True when the name (short, or "Layer.State") is this state's.</summary>
        public bool IsName(string name)
        {
            if (m_ShortName == 0 && m_FullPath == 0)
            {
                return false;
            }
            int hash = Animator.StringToHash(name);
            return hash == m_FullPath || hash == m_ShortName;
        }
    }

    /// <summary>A clip playing in a layer and its weight.</summary>
    public struct AnimatorClipInfo
    {
        private readonly AnimationClip m_Clip;
        private readonly float m_Weight;

        internal AnimatorClipInfo(AnimationClip clip, float weight)
        {
            m_Clip = clip;
            m_Weight = weight;
        }

        public AnimationClip clip { get { return m_Clip; } }
    }
}

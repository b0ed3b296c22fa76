// Stand-in for UnityEngine's AnimationCurve and Keyframe (engine not available): a plain list of keys.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>One key of a curve: time, value and tangents.</summary>
    public struct Keyframe
    {
        public float time { get; set; }

        public float value { get; set; }

        public float inTangent { get; set; }

        public float outTangent { get; set; }
    }

    /// <summary>A curve given by keys sorted by time.</summary>
    public class AnimationCurve
    {
        private readonly List<Keyframe> m_Keys = new List<Keyframe>();

        /// <summary>Adds a key in time order; returns its index, or -1 when a key already has that time.</summary>
        public int AddKey(Keyframe key)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].time < key.time)
            {
                index++;
            }
            if (index < m_Keys.Count && m_Keys[index].time == key.time)
            {
                return -1;
            }
            m_Keys.Insert(index, key);
            return index;
        }
    }
}

// Stand-in for UnityEngine's legacy Animation and AnimationState (engine not available): clip states with a time that
// advances while playing; nothing is animated.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Legacy clip player: one state per clip, advanced each frame while playing.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private List<AnimationState> m_States = new List<AnimationState>();

        public AnimationClip clip { get; set; }

        /// <summary>The state of the named clip, or null.</summary>
        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in States())
                {
                    if (state.name == name)
                    {
                        return state;
                    }
                }
                return null;
            }
        }

        public bool Play()
        {
            return clip != null && Play(clip.name);
        }

        public bool Play(string animation)
        {
            AnimationState target = this[animation];
            if (target == null)
            {
                return false;
            }
            foreach (AnimationState state in States())
            {
                state.enabled = state == target;
            }
            target.time = 0f;
            return true;
        }

        /// <summary>Applies the current times (nothing to draw in the stand-in).</summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return States().GetEnumerator();
        }

        internal override void EngineUpdate()
        {
            if (!enabled)
            {
                return;
            }
            foreach (AnimationState state in States())
            {
                if (!state.enabled)
                {
                    continue;
                }
                state.time += Time.deltaTime * state.speed;
                if (!state.clip.isLooping && state.time >= state.length)
                {
                    state.time = state.length;
                    state.enabled = false;
                }
            }
        }

        private List<AnimationState> States()
        {
            if (clip != null && !m_States.Exists(s => s.clip == clip))
            {
                m_States.Add(new AnimationState(clip, clip.name));
            }
            return m_States;
        }
    }

    /// <summary>Playback state of one clip in an Animation.</summary>
    public class AnimationState
    {
        internal AnimationState(AnimationClip clip, string name)
        {
            this.clip = clip;
            this.name = name;
        }

        public AnimationClip clip { get; }

        public string name { get; set; }

        public bool enabled { get; set; }

        public float time { get; set; }

        public float speed { get; set; } = 1f;

        public float length { get { return clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }
}

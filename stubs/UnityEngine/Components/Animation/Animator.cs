// Stand-in for UnityEngine's Animator (engine not available): the controller assets are absent, so it keeps a current
// state per layer, advances its time by the clip length (placeholder 1 s), keeps the parameters and calls the
// StateMachineBehaviours that the host attaches.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>Which clock an Animator follows.</summary>
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    /// <summary>A current state per layer with its time, the parameters, and the attached state behaviours.</summary>
    public class Animator : Behaviour
    {
        /// <summary>Length of a state whose clip the controller does not list.</summary>
        public const float PlaceholderClipLength = 1f;

        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        private List<Layer> m_Layers = new List<Layer>();
        private Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        private List<Binding> m_Behaviours = new List<Binding>();
        private Dictionary<string, AnimationClip> m_PlaceholderClips = new Dictionary<string, AnimationClip>();

        public float speed { get; set; } = 1f;

        public AnimatorUpdateMode updateMode { get; set; }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public bool isInitialized { get { return runtimeAnimatorController != null && gameObject.activeInHierarchy; } }

        /// <summary>
        /// Host-supplied stand-in for the controller's transitions: called at the start of each step, it may read
        /// the parameters and states and call Play.
        /// </summary>
        public Action<Animator> Transitions { get; set; }

        /// <summary>Unity's state-name hash (CRC-32 of the UTF-8 name).</summary>
        public static int StringToHash(string name)
        {
            if (name == null)
            {
                name = string.Empty;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
                }
            }
            int hash = (int)~crc;
            lock (s_Names)
            {
                s_Names[hash] = name;
            }
            return hash;
        }

        /// <summary>Switches the layer to the state at the next step (-Infinity time: keep a state already playing).</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (string.IsNullOrEmpty(stateName))
            {
                return;
            }
            int dot = stateName.LastIndexOf('.');
            string shortName = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
            if (!KnownState(shortName))
            {
                return;
            }
            Layer state = GetLayer(layer < 0 ? 0 : layer);
            state.HasPending = true;
            state.PendingName = shortName;
            state.PendingTime = normalizedTime;
        }

        /// <summary>A state exists when the controller lists a clip of that name, or lists no clips at all.</summary>
        public bool HasState(int layerIndex, int stateID)
        {
            AnimationClip[] clips = Clips();
            if (clips.Length == 0)
            {
                return true;
            }
            foreach (AnimationClip clip in clips)
            {
                if (clip != null && StringToHash(clip.name) == stateID)
                {
                    return true;
                }
            }
            return false;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex == 0 && (m_Layers.Count == 0 || m_Layers[0].Name == null))
            {
                // Before its first step the animator is in its default state (the first clip), as the engine's is once enabled.
                AnimationClip[] clips = Clips();
                if (clips.Length > 0 && clips[0] != null)
                {
                    AnimationClip first = clips[0];
                    return new AnimatorStateInfo(StringToHash("Base Layer." + first.name), StringToHash(first.name), 0f,
                        first.length > 0f ? first.length : PlaceholderClipLength, speed, first.isLooping);
                }
            }
            if (layerIndex < 0 || layerIndex >= m_Layers.Count || m_Layers[layerIndex].Name == null)
            {
                return default(AnimatorStateInfo);
            }
            return m_Layers[layerIndex].Info(speed);
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            if (layerIndex < 0 || layerIndex >= m_Layers.Count || m_Layers[layerIndex].Name == null)
            {
                return new AnimatorClipInfo[0];
            }
            return new[] { new AnimatorClipInfo(ClipFor(m_Layers[layerIndex].Name), 1f) };
        }

        public void SetBool(string name, bool value)
        {
            m_Parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object value;
            return m_Parameters.TryGetValue(name, out value) && value is bool && (bool)value;
        }

        public void SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
        }

        public void SetInteger(string name, int value)
        {
            m_Parameters[name] = value;
        }

        public int GetInteger(string name)
        {
            object value;
            return m_Parameters.TryGetValue(name, out value) ? Convert.ToInt32(value) : 0;
        }

        /// <summary>Advances the animator by the given time, as the frame loop does each frame.</summary>
        public void Update(float deltaTime)
        {
            Step(deltaTime);
        }

        /// <summary>Host: attaches a state behaviour to one state (by short name) or, with no name, to every state.</summary>
        public void AddBehaviour(StateMachineBehaviour behaviour, string stateName = null)
        {
            m_Behaviours.Add(new Binding(behaviour, stateName == null ? (int?)null : StringToHash(stateName), GetInstanceID()));
        }

        internal override void EngineUpdate()
        {
            if (!enabled)
            {
                return;
            }
            Step(updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
        }

        private void Step(float deltaTime)
        {
            Action<Animator> transitions = Transitions ?? (runtimeAnimatorController != null ? runtimeAnimatorController.Transitions : null);
            if (transitions != null)
            {
                transitions(this);
            }
            if (m_Layers.Count == 0 || (m_Layers[0].Name == null && !m_Layers[0].HasPending))
            {
                AnimationClip[] clips = Clips();
                if (clips.Length > 0 && clips[0] != null)
                {
                    Play(clips[0].name, 0, 0f);
                }
            }
            for (int i = 0; i < m_Layers.Count; i++)
            {
                Layer layer = m_Layers[i];
                if (layer.HasPending)
                {
                    layer.HasPending = false;
                    bool same = layer.Name == layer.PendingName;
                    if (same && float.IsNegativeInfinity(layer.PendingTime))
                    {
                        continue;
                    }
                    if (layer.Name != null)
                    {
                        Notify(i, 2);
                    }
                    AnimationClip clip = ClipFor(layer.PendingName);
                    layer.Name = layer.PendingName;
                    layer.ShortHash = StringToHash(layer.Name);
                    layer.FullHash = StringToHash((i == 0 ? "Base Layer" : "Layer " + i) + "." + layer.Name);
                    layer.Length = clip.length > 0f ? clip.length : PlaceholderClipLength;
                    layer.Loop = clip.isLooping;
                    layer.Time = float.IsNegativeInfinity(layer.PendingTime) ? 0f : layer.PendingTime * layer.Length;
                    Notify(i, 0);
                }
                else if (layer.Name != null)
                {
                    layer.Time += deltaTime * speed;
                    Notify(i, 1);
                }
            }
        }

        /// <summary>Calls the behaviours of the layer's state: 0 enter, 1 update, 2 exit.</summary>
        private void Notify(int layerIndex, int kind)
        {
            Layer layer = m_Layers[layerIndex];
            AnimatorStateInfo info = layer.Info(speed);
            OwnBehaviours();
            foreach (Binding binding in m_Behaviours.ToArray())
            {
                if (binding.Behaviour == null || (binding.StateHash.HasValue && binding.StateHash.Value != info.shortNameHash))
                {
                    continue;
                }
                try
                {
                    if (kind == 0)
                    {
                        binding.Behaviour.OnStateEnter(this, info, layerIndex);
                    }
                    else if (kind == 1)
                    {
                        binding.Behaviour.OnStateUpdate(this, info, layerIndex);
                    }
                    else
                    {
                        binding.Behaviour.OnStateExit(this, info, layerIndex);
                    }
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }

        /// <summary>An Instantiate copy of this animator gets its own copies of the behaviours, as each Animator does.</summary>
        private void OwnBehaviours()
        {
            int id = GetInstanceID();
            foreach (Binding binding in m_Behaviours)
            {
                if (binding.OwnerId != id)
                {
                    binding.OwnerId = id;
                    if (binding.Behaviour != null)
                    {
                        binding.Behaviour = Instantiate(binding.Behaviour);
                    }
                }
            }
        }

        private Layer GetLayer(int index)
        {
            while (m_Layers.Count <= index)
            {
                m_Layers.Add(new Layer());
            }
            return m_Layers[index];
        }

        private AnimationClip[] Clips()
        {
            AnimationClip[] clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            return clips ?? new AnimationClip[0];
        }

        private bool KnownState(string shortName)
        {
            return HasState(0, StringToHash(shortName));
        }

        private AnimationClip ClipFor(string stateName)
        {
            foreach (AnimationClip clip in Clips())
            {
                if (clip != null && clip.name == stateName)
                {
                    return clip;
                }
            }
            AnimationClip placeholder;
            if (!m_PlaceholderClips.TryGetValue(stateName, out placeholder))
            {
                placeholder = new AnimationClip();
                placeholder.name = stateName;
                placeholder.length = PlaceholderClipLength;
                m_PlaceholderClips[stateName] = placeholder;
            }
            return placeholder;
        }

        /// <summary>One layer's current state and the state asked for by Play.</summary>
        private sealed class Layer
        {
            public string Name;
            public int ShortHash;
            public int FullHash;
            public float Time;
            public float Length = PlaceholderClipLength;
            public bool Loop;
            public bool HasPending;
            public string PendingName;
            public float PendingTime;

            public AnimatorStateInfo Info(float speed)
            {
                return new AnimatorStateInfo(FullHash, ShortHash, Time / Length, Length, speed, Loop);
            }
        }

        /// <summary>A behaviour, the state it is bound to (null: every state) and the animator that owns it.</summary>
        private sealed class Binding
        {
            public StateMachineBehaviour Behaviour;
            public readonly int? StateHash;
            public int OwnerId;

            public Binding(StateMachineBehaviour behaviour, int? stateHash, int ownerId)
            {
                Behaviour = behaviour;
                StateHash = stateHash;
                OwnerId = ownerId;
            }
        }
    }
}

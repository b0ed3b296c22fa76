// Stand-in for UnityEngine's Motion, AnimationClip and RuntimeAnimatorController (engine not available): names and
// lengths only; the host builds them, as the controller assets are absent.
namespace UnityEngine
{
    /// <summary>Base of animation assets.</summary>
    public class Motion : Object
    {
    }

    /// <summary>An animation clip: a name, a length in seconds and whether it loops.</summary>
    public class AnimationClip : Motion
    {
        public AnimationClip()
        {
        }

        /// <summary>Host: a clip of the given name and length.</summary>
        public AnimationClip(string name, float length, bool isLooping = false)
        {
            this.name = name;
            this.length = length;
            this.isLooping = isLooping;
        }

        public float length { get; set; } = Animator.PlaceholderClipLength;

        public bool isLooping { get; set; }
    }

    /// <summary>An Animator's controller: the stand-in keeps only its clips, which name the states.</summary>
    public class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController()
        {
        }

        /// <summary>Host: a controller whose states are the given clips (the first is the default state).</summary>
        public RuntimeAnimatorController(string name, params AnimationClip[] clips)
        {
            this.name = name;
            animationClips = clips;
        }

        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];

        /// <summary>Host: the controller's transitions, for the animators that use it and set none of their own (see Animator.Transitions).</summary>
        public System.Action<Animator> Transitions { get; set; }
    }
}

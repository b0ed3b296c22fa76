// Stand-in for the tweening plug-in, namespace DG.Tweening (not available): tweens advance with the frame loop and set plain values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Hidden component that advances the tweens once per frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        internal override void EngineUpdate()
        {
            DOTween.Tick(Time.deltaTime, Time.unscaledDeltaTime);
        }
    }
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    /// <summary>Creates tweens and keeps the running ones; a hidden driver object advances them each frame.</summary>
    public static class DOTween
    {
        public static bool defaultTimeScaleIndependent;

        private static readonly List<Tween> running = new List<Tween>();

        private static DOTweenComponent driver;

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Register(sequence);
            return sequence;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Create(null, getter, setter, endValue, duration, TweenLerp.Float);
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Create(null, getter, setter, endValue, duration, TweenLerp.Colour);
        }

        /// <summary>Completes every running tween (infinite loops excepted); sequence callbacks run only withCallbacks.</summary>
        public static int CompleteAll(bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween tween in running.ToArray())
            {
                if (tween.active && tween.loops >= 0)
                {
                    tween.Complete(withCallbacks);
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The value moves in a straight line here: the fraction of the loop goes unchanged into
        /// lerp and no ease is applied, unlike DOTween, which shapes each tween by its ease
        /// (OutQuad unless set otherwise).
        /// </summary>
        internal static Tweener Create<T>(Object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, System.Func<T, T, float, T> lerp)
        {
            ValueTweener<T> tweener = new ValueTweener<T>(getter, setter, endValue, duration, lerp);
            tweener.target = target;
            Register(tweener);
            return tweener;
        }

        /// <summary>Stops the running tweens of a target where they stand.</summary>
        internal static int Kill(Object target)
        {
            int count = 0;
            foreach (Tween tween in running.ToArray())
            {
                if (ReferenceEquals(tween.target, target))
                {
                    tween.active = false;
                    Unregister(tween);
                    count++;
                }
            }
            return count;
        }

        internal static void Unregister(Tween tween)
        {
            running.Remove(tween);
        }

        /// <summary>Advances the running tweens: scaled time, or unscaled time for independent ones.</summary>
        internal static void Tick(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (!tween.isSequenced)
                {
                    tween.Advance(tween.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
                }
            }
        }

        /// <summary>Adds a tween; when the driver is gone (the world was reset) the old tweens go with it.</summary>
        private static void Register(Tween tween)
        {
            if (driver == null)
            {
                running.Clear();
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            running.Add(tween);
        }
    }

    internal static class TweenLerp
    {
        public static float Float(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Vector3 Vector(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Color Colour(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }
}

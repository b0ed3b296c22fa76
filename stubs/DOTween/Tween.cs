// Stand-in for the tweening plug-in's Tween, Tweener and Sequence (not available): time-based, linear, deterministic.
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    /// <summary>A running animation: duration per loop and loops; position is the time since it started.</summary>
    public abstract class Tween
    {
        internal bool isIndependentUpdate = DOTween.defaultTimeScaleIndependent;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal bool active = true;
        internal bool isSequenced;
        internal float position;
        internal UnityEngine.Object target;

        /// <summary>Length of one loop.</summary>
        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : Duration * loops; }
        }

        /// <summary>Sets the values for a time inside one loop (0..Duration).</summary>
        internal abstract void Render(float loopTime, bool fireCallbacks);

        internal void Advance(float deltaTime)
        {
            position += deltaTime;
            Refresh(true);
        }

        /// <summary>
        /// Renders the current position; at the end the tween completes and runs OnComplete (sequence callbacks only
        /// with fireCallbacks). A tween whose target was destroyed is dropped silently.
        /// </summary>
        internal void Refresh(bool fireCallbacks)
        {
            if (!active)
            {
                return;
            }
            if (!ReferenceEquals(target, null) && target == null)
            {
                active = false;
                DOTween.Unregister(this);
                return;
            }
            float duration = Duration;
            bool complete = loops >= 0 && position >= duration * loops;
            if (complete)
            {
                bool endsBackwards = loopType == LoopType.Yoyo && loops % 2 == 0;
                Render(endsBackwards ? 0f : duration, fireCallbacks);
            }
            else
            {
                int loop = duration > 0f ? (int)(position / duration) : 0;
                float loopTime = position - loop * duration;
                bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
                Render(backwards ? duration - loopTime : loopTime, fireCallbacks);
            }
            if (complete && active)
            {
                active = false;
                DOTween.Unregister(this);
                if (onComplete != null)
                {
                    onComplete();
                }
            }
        }

        internal void Complete(bool withCallbacks)
        {
            if (!active || loops < 0)
            {
                return;
            }
            position = FullDuration;
            Refresh(withCallbacks);
        }
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>Tweens one value from what the getter gives at its start to the end value.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly DOGetter<T> getter;
        private readonly DOSetter<T> setter;
        private readonly T endValue;
        private readonly float duration;
        private readonly System.Func<T, T, float, T> lerp;
        private T startValue;
        private bool started;

        public ValueTweener(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, System.Func<T, T, float, T> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration < 0f ? 0f : duration;
            this.lerp = lerp;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override void Render(float loopTime, bool fireCallbacks)
        {
            if (!started)
            {
                startValue = getter();
                started = true;
            }
            float t = duration > 0f ? loopTime / duration : 1f;
            setter(lerp(startValue, endValue, t));
        }
    }

    /// <summary>Tweens, intervals and callbacks one after another on one time line.</summary>
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        private readonly List<Item> items = new List<Item>();
        private float duration;

        internal override float Duration
        {
            get { return duration; }
        }

        internal void AddTween(Tween tween)
        {
            tween.isSequenced = true;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            DOTween.Unregister(tween);
            items.Add(new Item { at = duration, tween = tween });
            duration += tween.FullDuration;
        }

        internal void AddCallback(TweenCallback callback)
        {
            items.Add(new Item { at = duration, callback = callback });
        }

        internal void AddInterval(float interval)
        {
            duration += interval;
        }

        /// <summary>Runs every item that has been reached: a callback once, a tween moved to its own time.</summary>
        internal override void Render(float loopTime, bool fireCallbacks)
        {
            foreach (Item item in items.ToArray())
            {
                if (loopTime < item.at)
                {
                    break;
                }
                if (item.callback != null)
                {
                    if (!item.done)
                    {
                        item.done = true;
                        if (fireCallbacks)
                        {
                            item.callback();
                        }
                    }
                }
                else if (item.tween.active)
                {
                    item.tween.position = loopTime - item.at;
                    item.tween.Refresh(fireCallbacks);
                }
            }
        }
    }
}

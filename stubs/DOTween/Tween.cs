// Stand-in for DOTween's Tween, Tweener, TweenCallback, Ease, LoopType and RotateMode: a tween that moves one value over frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Holds five of the curves the real Ease has; members outside this set are not available here.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        OutQuint,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    /// <summary>
    /// The real Tween can also be paused, rewound, played backwards and time-scaled, and it has
    /// public state queries; this one only moves forward until it ends or is killed.
    /// </summary>
    public abstract class Tween
    {
        internal object id;
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;

        internal bool alive = true;
        private bool started;
        private float delayLeft;
        private int loopIndex;
        private float loopTime;

        internal bool InfiniteLoops
        {
            get { return loops < 0; }
        }

        // Called once when the tween starts (after its delay): captures the start value.
        protected abstract void Begin();

        // Sets the value for an eased position, 0 = start value, 1 = end value.
        protected abstract void Apply(float easedPosition);

        internal void SetDelayValue(float value)
        {
            delayLeft = value;
        }

        public CustomYieldInstruction WaitForCompletion()
        {
            return new TweenCompletion(this);
        }

        // Moves the tween on by dt seconds. Returns false once it is dead.
        internal bool Advance(float dt)
        {
            if (!alive)
            {
                return false;
            }
            if (TargetDestroyed())
            {
                alive = false;
                return false;
            }
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f)
                {
                    return true;
                }
                dt = -delayLeft;
                delayLeft = 0f;
            }
            if (!started)
            {
                started = true;
                Begin();
                Invoke(onStart);
                if (!alive)
                {
                    return false;
                }
            }

            bool finished = false;
            if (duration <= 0f)
            {
                finished = true;
                loopIndex = loops > 0 ? loops - 1 : 0;
                loopTime = 0f;
            }
            else
            {
                loopTime += dt;
                while (loopTime >= duration)
                {
                    if (!InfiniteLoops && loopIndex + 1 >= loops)
                    {
                        finished = true;
                        break;
                    }
                    loopTime -= duration;
                    loopIndex++;
                }
            }

            float position = finished ? 1f : loopTime / duration;
            SetLoopPosition(position);
            Invoke(onUpdate);
            if (finished && alive)
            {
                alive = false;
                Invoke(onComplete);
            }
            return alive;
        }

        // Ends the tween; with complete the value jumps to its end and OnComplete runs.
        internal void Kill(bool complete)
        {
            if (!alive)
            {
                return;
            }
            alive = false;
            if (complete && !TargetDestroyed())
            {
                if (!started)
                {
                    started = true;
                    Begin();
                    Invoke(onStart);
                }
                if (!InfiniteLoops)
                {
                    loopIndex = Math.Max(loops - 1, 0);
                }
                SetLoopPosition(1f);
                Invoke(onComplete);
            }
        }

        private void SetLoopPosition(float position)
        {
            bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
            Apply(Evaluate(ease, backwards ? 1f - position : position));
        }

        private bool TargetDestroyed()
        {
            UnityEngine.Object unityTarget = target as UnityEngine.Object;
            return (object)unityTarget != null && unityTarget == null;
        }

        private static void Invoke(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float overshoot = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return t * (2f - t);
                case Ease.OutQuint:
                    {
                        float u = 1f - t;
                        return 1f - u * u * u * u * u;
                    }
                case Ease.InBack:
                    return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return u * u * ((overshoot + 1f) * u + overshoot) + 1f;
                    }
                default:
                    return t;
            }
        }
    }

    // A tween of one value read through a getter at start and written through a setter each step.
    public class Tweener : Tween
    {
        private readonly Func<Action<float>> begin;
        private Action<float> apply;

        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        protected override void Begin()
        {
            apply = begin();
        }

        protected override void Apply(float easedPosition)
        {
            apply(easedPosition);
        }
    }

    // What WaitForCompletion hands a coroutine: it waits while the tween is alive.
    internal sealed class TweenCompletion : CustomYieldInstruction
    {
        private readonly Tween tween;

        public TweenCompletion(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return tween.alive; }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.SetDelayValue(delay);
            return t;
        }

        // loops = -1 repeats for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
            t.loopType = loopType;
            return t;
        }

        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t.id = id;
            return t;
        }

        // Runs once when the tween starts moving, after its delay.
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }
}

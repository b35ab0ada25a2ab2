// Stand-in for DOTween's DOTween class: the list of live tweens, advanced once a frame by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static readonly Func<bool> busyCheck = IsBusy;

        // Set by the host: the targets of tweens that nothing waits for (decoration), which Settle
        // leaves running.
        public static Func<object, bool> Unawaited;

        static DOTween()
        {
            Engine.Tick += Update;
            Engine.OnReset += Clear;
        }

        // Kills every tween whose id or target is targetOrId. Returns how many were killed.
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null)
            {
                return 0;
            }
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.alive && (targetOrId.Equals(t.id) || ReferenceEquals(targetOrId, t.target)))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            tweens.RemoveAll(t => !t.alive);
            return count;
        }

        internal static Tweener Add(Tweener tween)
        {
            if (!Engine.BusyChecks.Contains(busyCheck))
            {
                Engine.BusyChecks.Add(busyCheck);
            }
            tweens.Add(tween);
            return tween;
        }

        // Tweens made during this step start moving on the next one.
        private static void Update()
        {
            if (tweens.Count == 0)
            {
                return;
            }
            float dt = Time.deltaTime;
            foreach (Tween t in tweens.ToArray())
            {
                t.Advance(dt);
            }
            tweens.RemoveAll(t => !t.alive);
        }

        // Settle waits for every tween that will end by itself, but for decoration.
        private static bool IsBusy()
        {
            foreach (Tween t in tweens)
            {
                if (t.alive && !t.InfiniteLoops && !(Unawaited != null && Unawaited(t.target)))
                {
                    return true;
                }
            }
            return false;
        }

        private static void Clear()
        {
            foreach (Tween t in tweens)
            {
                t.alive = false;
            }
            tweens.Clear();
        }
    }
}

// Stand-in for Unity's coroutine scheduler and yield types: Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // Polled once a frame; the coroutine goes on when keepWaiting turns false.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    /// <summary>
    /// Only isDone is kept here, and the engine loop sets it for queued scene loads; Unity's
    /// AsyncOperation also has progress, allowSceneActivation, priority and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal Coroutine waiter;    // the coroutine waiting for this one to end
        internal bool nested;         // started by yielding an IEnumerator: stops with its waiter
        internal object wait;         // what the routine last yielded
        internal int waitFrame;
        internal long waitStamp;
        internal float waitStart;     // start of the current run of polled waits (null, custom, async)
        internal float resumeTime;

        internal Coroutine()
        {
        }
    }

    internal static class Coroutines
    {
        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static long stamp;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (routine == null || owner == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner?.name + "' is inactive or destroyed");
                co.done = true;
                return co;
            }
            co.waitStart = Time.time;
            running.Add(co);
            Step(co);
            return co;
        }

        // Runs the routine until it yields something that is not ready yet.
        private static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try
                {
                    more = co.routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    Finish(co);
                    return;
                }
                if (!Wait(co, co.routine.Current))
                {
                    return;
                }
            }
        }

        // Records what the coroutine waits for; true if it may go on at once.
        private static bool Wait(Coroutine co, object current)
        {
            if (!(current == null || current is CustomYieldInstruction || current is AsyncOperation))
            {
                co.waitStart = Time.time;
            }
            co.wait = current;
            co.waitFrame = Time.frameCount;
            co.waitStamp = ++stamp;
            switch (current)
            {
                case WaitForSeconds w:
                    co.resumeTime = Time.time + w.seconds;
                    return false;
                case CustomYieldInstruction c:
                    return !c.keepWaiting;
                case Coroutine other:
                    if (other.done)
                    {
                        return true;
                    }
                    other.waiter = co;
                    return false;
                case IEnumerator inner:
                    Coroutine child = Start(co.owner, inner, null);
                    child.nested = true;
                    co.wait = child;
                    if (child.done)
                    {
                        return true;
                    }
                    child.waiter = co;
                    return false;
                default:
                    return false;
            }
        }

        private static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            Coroutine waiter = co.waiter;
            if (waiter != null && !waiter.done && waiter.wait == co)
            {
                Step(waiter);
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case null:
                    return Time.frameCount > co.waitFrame;
                case WaitForSeconds _:
                    return Time.frameCount > co.waitFrame && Time.time >= co.resumeTime - 0.0001f;
                case CustomYieldInstruction c:
                    return !c.keepWaiting;
                case AsyncOperation op:
                    return op.isDone;
                case WaitForEndOfFrame _:
                case Coroutine _:
                    return false;
                default:
                    return Time.frameCount > co.waitFrame;
            }
        }

        // The frame's coroutine step.
        internal static void ResumeAll()
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && Ready(co))
                {
                    Step(co);
                }
            }
        }

        // The frame's end-of-frame step: goes on with the ones that yielded WaitForEndOfFrame before it began.
        internal static void ResumeEndOfFrame()
        {
            long passStamp = stamp;
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.wait is WaitForEndOfFrame && co.waitStamp <= passStamp)
                {
                    Step(co);
                }
            }
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (!co.done && co.owner == (object)owner && match(co))
                {
                    Kill(co);
                }
            }
        }

        private static void Kill(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            if (co.wait is Coroutine child && child.nested && !child.done)
            {
                Kill(child);
            }
        }

        // True while some coroutine will go on within the horizon (endless polling loops stop counting).
        internal static bool Busy(float horizon)
        {
            foreach (Coroutine co in running)
            {
                if (co.done)
                {
                    continue;
                }
                switch (co.wait)
                {
                    case WaitForSeconds _:
                        if (co.resumeTime - Time.time <= horizon)
                        {
                            return true;
                        }
                        break;
                    case WaitForEndOfFrame _:
                        return true;
                    case Coroutine _:
                        break;
                    default:
                        if (Time.time - co.waitStart < horizon)
                        {
                            return true;
                        }
                        break;
                }
            }
            return false;
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running)
            {
                co.done = true;
            }
            running.Clear();
        }
    }
}

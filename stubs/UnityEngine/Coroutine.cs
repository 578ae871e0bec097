// Stand-in for the Unity engine's coroutines: Coroutine, the yield instructions and their scheduler.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup + 1e-5f < until) return true;
                until = -1;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Action run;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Finish() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }

    // The scheduler: runs each coroutine to its next yield, then resumes it when its wait is over.
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal enum Phase { Fixed, Update, EndOfFrame }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.go == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            running.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in running.ToArray()) if ((owner == null || c.owner == (object)owner) && match(c)) { c.done = true; running.Remove(c); }
        }
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Engine.Report(e); moved = false; co.stack.Clear(); co.stack.Push(top); }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; running.Remove(co); Resume(co); }
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested && !(cur is CustomYieldInstruction)) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.frame = Time.frameCount;
                if (cur is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }

        // Those waiting on a finished coroutine go on at once, as a nested routine would.
        static void Resume(Coroutine finished)
        {
            foreach (Coroutine w in running.ToArray()) if (w.wait == finished && !w.done) Advance(w);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            if (phase == Phase.Update && Time.frameCount == co.frame) return false;
            switch (co.wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case Coroutine c: return phase == Phase.Update && c.done;
                case AsyncOperation a: return phase == Phase.Update && a.isDone;
                case CustomYieldInstruction y: return phase == Phase.Update && !y.keepWaiting;
                case WaitForSeconds _: return phase == Phase.Update && Time.time + 1e-5f >= co.until;
                default: return phase == Phase.Update;
            }
        }

        internal static void Run(Phase phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
                if (Ready(co, phase)) Advance(co);
            }
        }
    }
}

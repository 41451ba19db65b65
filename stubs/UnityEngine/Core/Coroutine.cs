// Stand-in for the engine's coroutines and yield instructions: stepped by Engine.Frame in simulated time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float resumeAt;
        int yieldFrame;
        Phase yieldPhase;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            running.Add(co);
            co.Advance(Engine.phase);
            return co;
        }

        internal void Stop()
        {
            done = true;
            running.Remove(this);
        }

        void Advance(Phase phase)
        {
            wait = null;
            while (!done)
            {
                if (stack.Count == 0)
                {
                    Stop();
                    foreach (Coroutine other in running.ToArray()) if (other.wait == this && !other.done) other.Advance(phase);
                    return;
                }
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                if (y is Coroutine c && c.done) continue;
                wait = y;
                yieldFrame = Time.frameCount;
                yieldPhase = phase;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }

        bool Ready(Phase phase)
        {
            bool later = Time.frameCount > yieldFrame;
            switch (wait)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && (later || yieldPhase != Phase.Fixed);
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame && (later || yieldPhase != Phase.EndOfFrame);
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                // Time here is simulated, so a wait that ends within 1e-5 seconds of its target
                // counts as over rather than being pushed a frame later.
                case WaitForSeconds _: return phase == Phase.Update && later && Time.time >= resumeAt - 1e-5f;
                default: return phase == Phase.Update && later;
            }
        }

        internal static void Step(Phase phase)
        {
            Engine.phase = phase;
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) continue;
                if (!co.owner) { co.Stop(); continue; }
                if (co.Ready(phase)) co.Advance(phase);
            }
        }
    }
}

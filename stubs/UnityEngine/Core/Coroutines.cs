// Engine stand-in: coroutines and Invoke timers. A coroutine runs at once up to its first yield and
// is then resumed by the player loop when what it waits on is done: the next frame (null), scaled
// time (WaitForSeconds), a fixed step, the end of the frame, another coroutine, an AsyncOperation or
// a WWW (always the frame after its request, which waits for the answer). Invoke timers run on scaled
// time after Update.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object waitingOn;
        internal int resumeFrame;
        internal float resumeTime;
        internal Coroutines.Phase phase;
        internal Coroutine parent;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    internal static class Coroutines
    {
        internal enum Phase { Update, FixedUpdate, EndOfFrame }

        static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
            if (!owner.gameObjectRef.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            running.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                bool more;
                try { more = co.routine.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); more = false; }
                if (!more) { Finish(co); return; }
                object y = co.routine.Current;
                co.waitingOn = null;
                co.phase = Phase.Update;
                co.resumeFrame = Time.frameCount + 1;
                co.resumeTime = 0f;
                if (y is WaitForSeconds w) { co.resumeTime = Time.time + w.seconds; }
                else if (y is WaitForFixedUpdate) { co.phase = Phase.FixedUpdate; co.resumeFrame = Time.inFixedStep ? Time.frameCount + 1 : Time.frameCount; }
                else if (y is WaitForEndOfFrame) { co.phase = Phase.EndOfFrame; co.resumeFrame = Time.frameCount; }
                else if (y is Coroutine child)
                {
                    if (child.done) continue;
                    child.parent = co;
                    co.waitingOn = child;
                }
                else if (y is IEnumerator nested)
                {
                    Coroutine inner = Start(co.owner, nested, null);
                    if (inner.done) continue;
                    inner.parent = co;
                    co.waitingOn = inner;
                }
                else if (y is AsyncOperation || y is WWW) co.waitingOn = y;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            running.Remove(co);
            Coroutine parent = co.parent;
            if (parent != null && !parent.done && parent.waitingOn == co)
            {
                parent.waitingOn = null;
                Step(parent);
            }
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            if (co.done || co.waitingOn is Coroutine) return false;
            if (co.waitingOn is AsyncOperation op) return phase == Phase.Update && op.isDone;
            if (co.waitingOn is WWW www) return phase == Phase.Update && Time.frameCount >= co.resumeFrame && www.Wait();
            return co.phase == phase && Time.frameCount >= co.resumeFrame && Time.time >= co.resumeTime;
        }

        internal static void Resume(Phase phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObjectRef.activeInHierarchy) { co.done = true; running.Remove(co); continue; }
                if (Ready(co, phase)) Step(co);
            }
        }

        internal static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner && (methodName == null || co.methodName == methodName)) { co.done = true; running.Remove(co); }
        }

        internal static void StopOwner(MonoBehaviour owner) { Stop(owner, null); }

        internal static void Reset() { running.Clear(); }
    }

    internal static class Invokes
    {
        class Timer { public MonoBehaviour owner; public string method; public float due; public float repeat; public int frame; }

        static readonly List<Timer> timers = new List<Timer>();

        internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
        {
            timers.Add(new Timer { owner = owner, method = method, due = Time.time + time, repeat = repeat, frame = Time.frameCount });
        }

        internal static void Cancel(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.owner == (object)owner && (method == null || t.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return timers.Exists(t => t.owner == (object)owner && t.method == method);
        }

        internal static void Run()
        {
            foreach (Timer t in timers.ToArray())
            {
                if (!timers.Contains(t) || t.owner.destroyed) { timers.Remove(t); continue; }
                if (Time.time < t.due || Time.frameCount <= t.frame) continue;
                if (t.repeat > 0f) t.due += t.repeat;
                else timers.Remove(t);
                if (!Messages.Call(t.owner, t.method))
                    Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
            }
        }

        internal static void Reset() { timers.Clear(); }
    }
}

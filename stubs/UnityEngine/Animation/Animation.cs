// Engine stand-in: legacy Animation. Clips have a length, a wrap mode and events; states advance with
// game time and events call their function on the object at their time. Nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend = 0, Additive = 1 }

    public class TrackedReference
    {
        public static bool operator ==(TrackedReference x, TrackedReference y) { return ReferenceEquals(x, y); }
        public static bool operator !=(TrackedReference x, TrackedReference y) { return !ReferenceEquals(x, y); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static implicit operator bool(TrackedReference exists) { return !ReferenceEquals(exists, null); }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
        public float floatParameter;
        public int intParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationClip : Object
    {
        /// <summary>
        /// A writable field here, whereas Unity's AnimationClip.length is a read-only property.
        /// </summary>
        public float length;
        public WrapMode wrapMode;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    public class AnimationState : TrackedReference
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public bool enabled;
        public float time;
        public float speed = 1f;
        public float weight;
        public int layer;
        public WrapMode wrapMode;
        public AnimationBlendMode blendMode;
        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        /// <summary>
        /// Does nothing here; in Unity it limits the state to animating the given transform, and
        /// its children when recursive is true.
        /// </summary>
        public void AddMixingTransform(Transform mix, bool recursive) { }

        internal string source;                  // for a queued copy: the name of the state it copies
        internal float queueFade = -1f;          // >= 0 while queued: the fade it starts with
        internal PlayMode queueMode;
        internal bool fresh, cycled, fading, stopAtZero;
        internal float fadeTo, fadeRate;

        internal void Fade(float to, float length, bool stop)
        {
            fadeTo = to; fadeRate = Mathf.Abs(to - weight) / length; fading = true; stopAtZero = stop;
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public AnimationClip[] clips = new AnimationClip[0];
        List<AnimationState> states;

        /// <summary>One state per clip, named by the clip, made on first use.</summary>
        List<AnimationState> States
        {
            get
            {
                if (states != null) return states;
                states = new List<AnimationState>();
                foreach (AnimationClip c in new[] { clip }.Concat(clips))
                    if (c != null && this[c.name] == null) AddClip(c, c.name);
                return states;
            }
        }

        public AnimationState this[string name] { get { return States.Find(s => s.name == name); } }
        public bool isPlaying { get { return States.Exists(s => s.enabled); } }
        public Bounds localBounds { get; set; }
        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
        public int GetClipCount() { return States.Count(s => s.source == null); }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState s = this[newName];
            if (s == null) States.Add(s = new AnimationState { name = newName });
            else if (s.clip == clip) return;
            s.clip = clip;
            s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
        }

        public bool IsPlaying(string name) { return States.Exists(s => s.enabled && (s.name == name || s.source == name)); }
        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            AnimationState s = Named(animation);
            if (s != null) Start(s, 0f, PlayMode.StopSameLayer);
            return s != null;
        }

        public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }
        public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

        public void CrossFade(string animation, float fadeLength, PlayMode mode)
        {
            AnimationState s = Named(animation);
            if (s != null) Start(s, fadeLength, mode);
        }

        /// <summary>Queues a copy of the state that starts when the others in its layer are done (or now).</summary>
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode)
        {
            AnimationState s = Named(animation);
            if (s == null) return null;
            AnimationState q = new AnimationState
            {
                name = animation + " - Queued Clone", source = animation, clip = s.clip, wrapMode = s.wrapMode,
                layer = s.layer, speed = s.speed, blendMode = s.blendMode, queueFade = fadeLength, queueMode = mode
            };
            States.Add(q);
            if (queue == QueueMode.PlayNow || !Waiting(q)) Start(q, fadeLength, mode);
            return q;
        }

        public AnimationState PlayQueued(string animation) { return CrossFadeQueued(animation, 0f, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }

        public void Blend(string animation, float targetWeight, float fadeLength)
        {
            AnimationState s = Named(animation);
            if (s == null) return;
            if (!s.enabled) { s.enabled = s.fresh = true; s.time = 0f; }
            if (fadeLength > 0f) s.Fade(targetWeight, fadeLength, false);
            else { s.weight = targetWeight; s.fading = false; }
        }

        public void Stop() { foreach (AnimationState s in States.ToArray()) Stop(s); }
        public void Stop(string name) { foreach (AnimationState s in States.ToArray()) if (s.name == name || s.source == name) Stop(s); }

        /// <summary>Nothing is posed, so sampling has nothing to do.</summary>
        public void Sample() { }

        AnimationState Named(string name)
        {
            AnimationState s = this[name];
            if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
            return s;
        }

        void Start(AnimationState s, float fade, PlayMode mode)
        {
            foreach (AnimationState o in States.ToArray())
                if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer))
                {
                    if (fade > 0f) o.Fade(0f, fade, true);
                    else Stop(o);
                }
            if (!s.enabled) { s.enabled = s.fresh = true; s.time = 0f; }
            s.queueFade = -1f;
            if (fade > 0f) s.Fade(1f, fade, false);
            else { s.weight = 1f; s.fading = false; }
        }

        void Stop(AnimationState s)
        {
            s.enabled = s.fading = false;
            s.time = s.weight = 0f;
            if (s.source != null) states.Remove(s);
        }

        /// <summary>A queued state waits for the states playing in its layer and for those queued before it.</summary>
        bool Waiting(AnimationState q)
        {
            foreach (AnimationState o in states)
                if (o != q && o.layer == q.layer && (o.queueFade >= 0f ? states.IndexOf(o) < states.IndexOf(q) : o.enabled && !o.cycled))
                    return true;
            return false;
        }

        internal void Step(float dt)
        {
            foreach (AnimationState s in States.ToArray())
            {
                if (s.fading)
                {
                    s.weight = Mathf.MoveTowards(s.weight, s.fadeTo, s.fadeRate * dt);
                    if (s.weight == s.fadeTo) { s.fading = false; if (s.stopAtZero) Stop(s); }
                }
                if (s.enabled) Advance(s, dt);
            }
            foreach (AnimationState q in states.ToArray())
                if (q.queueFade >= 0f && states.Contains(q) && !Waiting(q)) Start(q, q.queueFade, q.queueMode);
            foreach (AnimationState s in states) s.cycled = false;
        }

        /// <summary>Moves a state on, fires the events it passes and ends it at its length unless it repeats or clamps.</summary>
        void Advance(AnimationState s, float dt)
        {
            float length = s.length, from = s.time, to = from + dt * s.speed;
            bool fresh = s.fresh, repeat = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong;
            if (to != from) s.fresh = false;
            s.time = to;
            s.cycled = length <= 0f || (repeat ? Mathf.Floor(to / length) > Mathf.Floor(from / length) : to >= length);
            if (to > from && s.clip != null) Fire(s, from, repeat ? to : Mathf.Min(to, length), fresh, repeat);
            if (!repeat && s.wrapMode != WrapMode.ClampForever && s.enabled && s.time == to && (to > from ? to >= length : to < from && to <= 0f))
                Stop(s);
        }

        void Fire(AnimationState s, float from, float to, bool fresh, bool repeat)
        {
            bool pingPong = s.wrapMode == WrapMode.PingPong;
            float period = pingPong ? 2f * s.length : s.length;
            int first = 0, last = 0;
            if (repeat && period > 0f) { first = (int)Mathf.Floor(from / period); last = (int)Mathf.Floor(to / period); }
            List<KeyValuePair<float, AnimationEvent>> due = new List<KeyValuePair<float, AnimationEvent>>();
            for (int k = first; k <= last; k++)
                foreach (AnimationEvent e in s.clip.events)
                    for (int back = 0; back < (pingPong ? 2 : 1); back++)
                    {
                        float at = k * period + (back == 0 ? e.time : period - e.time);
                        if ((at > from || fresh && at >= from) && at <= to) due.Add(new KeyValuePair<float, AnimationEvent>(at, e));
                    }
            foreach (var d in due.OrderBy(d => d.Key))
            {
                if (!s.enabled) return;
                Send(d.Value);
            }
        }

        /// <summary>As Unity, every script on the object that has the function gets the call, with the
        /// event's parameter that fits the function's parameter type; no receiver is no error.</summary>
        void Send(AnimationEvent e)
        {
            foreach (Component c in gameObjectRef.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo[] found = Messages.Find(mb.GetType(), e.functionName);
                if (found.Length == 0) continue;
                MethodInfo m = Array.Find(found, f => f.GetParameters().Length == 1) ?? found[0];
                Type p = m.GetParameters().Length == 1 ? m.GetParameters()[0].ParameterType : null;
                object arg = p == typeof(float) ? e.floatParameter : p == typeof(int) ? e.intParameter : p == typeof(string) ? e.stringParameter
                    : p == typeof(AnimationEvent) ? e : (object)e.objectReferenceParameter;
                Messages.CallWith(mb, e.functionName, p == null ? null : arg);
            }
        }

        internal override void EngineAwake() { if (enabledFlag && playAutomatically && clip != null) Play(); }
        internal override void EngineDisable() { Stop(); engineAwoken = false; }
        internal override void EngineEnabledChanged() { if (engineAwoken && enabledFlag) EngineAwake(); }

        internal static void StepAll(float dt)
        {
            foreach (Animation a in FindObjectsOfType(typeof(Animation)))
                if (a.enabledFlag) a.Step(dt);
        }
    }
}

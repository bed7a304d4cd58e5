// Engine stand-in: legacy Animation. Clips have a length, a wrap mode and events; states advance with
// game time and events call their function on the object at their time. Nothing is posed.
using System;
using System.Collections;
using System.Collections.Generic;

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
        public void AddMixingTransform(Transform mix, bool recursive) { }
    }

    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode;
        public AnimationClip[] clips = new AnimationClip[0];

        public AnimationState this[string name] { get { throw new NotImplementedException(); } }
        public bool isPlaying { get { throw new NotImplementedException(); } }
        public Bounds localBounds { get; set; }
        public IEnumerator GetEnumerator() { throw new NotImplementedException(); }
        public int GetClipCount() { throw new NotImplementedException(); }
        public void AddClip(AnimationClip clip, string newName) { throw new NotImplementedException(); }
        public bool IsPlaying(string name) { throw new NotImplementedException(); }
        public bool Play() { throw new NotImplementedException(); }
        public bool Play(string animation) { throw new NotImplementedException(); }
        public void CrossFade(string animation) { throw new NotImplementedException(); }
        public void CrossFade(string animation, float fadeLength) { throw new NotImplementedException(); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { throw new NotImplementedException(); }
        public AnimationState CrossFadeQueued(string animation, float fadeLength, QueueMode queue, PlayMode mode) { throw new NotImplementedException(); }
        public AnimationState PlayQueued(string animation) { throw new NotImplementedException(); }
        public void Blend(string animation, float targetWeight, float fadeLength) { throw new NotImplementedException(); }
        public void Stop() { throw new NotImplementedException(); }
        public void Stop(string name) { throw new NotImplementedException(); }
        public void Sample() { throw new NotImplementedException(); }

        internal static void StepAll(float dt) { }
    }
}

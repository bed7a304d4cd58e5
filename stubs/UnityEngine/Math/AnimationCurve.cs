// Engine stand-in: AnimationCurve, a Hermite spline through keyframes, behaving as Unity's.
using System;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        Keyframe[] m_Keys;
        WrapMode m_PreWrapMode = WrapMode.ClampForever;
        WrapMode m_PostWrapMode = WrapMode.ClampForever;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public AnimationCurve() { m_Keys = new Keyframe[0]; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); // Array.Sort is unstable; equal times are rare
            }
        }
        public int length { get { return m_Keys.Length; } }
        public Keyframe this[int index] { get { return m_Keys[index]; } }
        public WrapMode preWrapMode { get { return m_PreWrapMode; } set { m_PreWrapMode = value; } }
        public WrapMode postWrapMode { get { return m_PostWrapMode; } set { m_PostWrapMode = value; } }

        // Inserts a key with smooth tangents; returns its index, or -1 if a key already sits at that time.
        public int AddKey(float time, float value)
        {
            int i = 0;
            while (i < m_Keys.Length && m_Keys[i].time < time) i++;
            if (i < m_Keys.Length && m_Keys[i].time == time) return -1;
            Keyframe[] k = new Keyframe[m_Keys.Length + 1];
            Array.Copy(m_Keys, 0, k, 0, i);
            Array.Copy(m_Keys, i, k, i + 1, m_Keys.Length - i);
            float slope = 0f;
            bool hasPrev = i > 0, hasNext = i < m_Keys.Length;
            float sPrev = hasPrev ? (value - k[i - 1].value) / (time - k[i - 1].time) : 0f;
            float sNext = hasNext ? (k[i + 1].value - value) / (k[i + 1].time - time) : 0f;
            if (hasPrev && hasNext) slope = (sPrev + sNext) * 0.5f;
            else if (hasPrev) slope = sPrev;
            else if (hasNext) slope = sNext;
            k[i] = new Keyframe(time, value, slope, slope);
            m_Keys = k;
            return i;
        }

        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            Keyframe first = m_Keys[0], last = m_Keys[n - 1];
            if (n == 1) return first.value;
            float span = last.time - first.time;
            if (time < first.time)
            {
                if (span > 0f && m_PreWrapMode == WrapMode.Loop) time = first.time + Mathf.Repeat(time - first.time, span);
                else if (span > 0f && m_PreWrapMode == WrapMode.PingPong) time = first.time + Mathf.PingPong(time - first.time, span);
                else return first.value;
            }
            else if (time > last.time)
            {
                if (span > 0f && m_PostWrapMode == WrapMode.Loop) time = first.time + Mathf.Repeat(time - first.time, span);
                else if (span > 0f && m_PostWrapMode == WrapMode.PingPong) time = first.time + Mathf.PingPong(time - first.time, span);
                else return last.value;
            }
            int i = 0;
            while (i < n - 2 && time > m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value; // stepped key
            float s = (time - k0.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * k0.outTangent * dt
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * k1.inTangent * dt;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float t = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, t), new Keyframe(timeEnd, valueEnd, t, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}

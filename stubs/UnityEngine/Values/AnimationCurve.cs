// Stand-in for Unity's UnityEngine.AnimationCurve and Keyframe: keys with tangents, evaluated as cubic Hermite
// segments (straight lines when the tangents follow the slope), clamped before the first and after the last key.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Keyframe also carries tangent weights and a weighted mode; this stub lacks them, so
    /// Evaluate always uses plain unweighted Hermite tangents.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        [SerializeField] private float m_Time;
        [SerializeField] private float m_Value;
        [SerializeField] private float m_InTangent;
        [SerializeField] private float m_OutTangent;

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time;
            m_Value = value;
            m_InTangent = inTangent;
            m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve;

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])(m_Curve ?? new Keyframe[0]).Clone(); }
            set
            {
                Keyframe[] copy = (Keyframe[])(value ?? new Keyframe[0]).Clone();
                Array.Sort(copy, (a, b) => a.time.CompareTo(b.time));
                m_Curve = copy;
            }
        }

        public int length { get { return m_Curve == null ? 0 : m_Curve.Length; } }

        public Keyframe this[int index] { get { return m_Curve[index]; } }

        public int AddKey(float time, float value)
        {
            return AddKey(new Keyframe(time, value));
        }

        public int AddKey(Keyframe key)
        {
            Keyframe[] k = keys;
            foreach (Keyframe existing in k)
            {
                if (existing.time == key.time)
                {
                    return -1;
                }
            }
            Array.Resize(ref k, k.Length + 1);
            k[k.Length - 1] = key;
            keys = k;
            return Array.FindIndex(m_Curve, e => e.time == key.time);
        }

        public float Evaluate(float time)
        {
            if (m_Curve == null || m_Curve.Length == 0)
            {
                return 0f;
            }
            // Unity picks what happens before the first key and after the last by the curve's
            // preWrapMode and postWrapMode (loop, ping-pong or clamp); this stub has no wrap modes
            // and always holds the end values.
            if (time <= m_Curve[0].time)
            {
                return m_Curve[0].value;
            }
            Keyframe last = m_Curve[m_Curve.Length - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (m_Curve[i].time < time)
            {
                i++;
            }
            Keyframe k0 = m_Curve[i - 1];
            Keyframe k1 = m_Curve[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f)
            {
                return k1.value;
            }
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // A stepped key holds its value until the next key.
                return k0.value;
            }
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return new AnimationCurve(new Keyframe(timeStart, value, 0f, 0f), new Keyframe(timeEnd, value, 0f, 0f));
        }
    }
}

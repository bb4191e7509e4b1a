// Stand-in for UnityEngine.AnimationCurve: cubic Hermite between keys, clamped at both ends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField] Keyframe[] m_Curve = new Keyframe[0];

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])Sorted().Clone(); }
			set { m_Curve = value == null ? new Keyframe[0] : (Keyframe[])value.Clone(); }
		}

		public int length { get { return m_Curve.Length; } }
		public Keyframe this[int index] { get { return Sorted()[index]; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }

		public int AddKey(Keyframe key)
		{
			Keyframe[] k = Sorted();
			foreach (Keyframe e in k) if (e.time == key.time) return -1;
			List<Keyframe> list = new List<Keyframe>(k);
			list.Add(key);
			m_Curve = list.ToArray();
			return Array.IndexOf(Sorted(), key);
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = Sorted();
			if (k.Length == 0) return 0f;
			if (time <= k[0].time) return k[0].value;
			if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
			int i = 1;
			while (k[i].time < time) i++;
			Keyframe a = k[i - 1], b = k[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * dt
				+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * dt;
		}

		Keyframe[] Sorted()
		{
			if (m_Curve == null) m_Curve = new Keyframe[0];
			for (int i = 1; i < m_Curve.Length; i++)
			{
				if (m_Curve[i].time < m_Curve[i - 1].time)
				{
					Array.Sort(m_Curve, (x, y) => x.time.CompareTo(y.time));
					break;
				}
			}
			return m_Curve;
		}
	}
}

// Stand-in for UnityEngine.Keyframe.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		[SerializeField] float inSlope;
		[SerializeField] float outSlope;

		public float inTangent { get { return inSlope; } set { inSlope = value; } }
		public float outTangent { get { return outSlope; } set { outSlope = value; } }

		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; inSlope = inTangent; outSlope = outTangent;
		}
	}
}

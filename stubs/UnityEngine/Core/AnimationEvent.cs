// Stand-in for UnityEngine.AnimationEvent: a function an animation calls on its object at a time (seconds) of its clip.
using System;

namespace UnityEngine
{
	[Serializable]
	public sealed class AnimationEvent
	{
		public float time;
		public string functionName;
	}
}

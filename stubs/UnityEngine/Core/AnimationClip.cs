// Stand-in for UnityEngine.AnimationClip: an animation asset, only its length and events are kept.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;
		[SerializeField] AnimationEvent[] m_Events = new AnimationEvent[0];

		public float length { get { return m_Length; } internal set { m_Length = value; } }
		public AnimationEvent[] events { get { return m_Events; } set { m_Events = value; } }
	}
}

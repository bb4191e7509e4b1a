// Stand-in for UnityEngine.AnimationClip: an animation asset, only its length is kept.
namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length;

		public float length { get { return m_Length; } }
	}
}

// Stand-in for UnityEngine.AnimatorStateInfo: the state an Animator layer is in.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		readonly int m_fullPathHash, m_shortNameHash, m_tagHash;
		readonly float m_normalizedTime, m_length, m_speed;
		readonly bool m_loop;

		internal AnimatorStateInfo(string layer, string state, string tag, float normalizedTime, float length, float speed, bool loop)
		{
			m_fullPathHash = Animator.StringToHash(layer + "." + state);
			m_shortNameHash = Animator.StringToHash(state);
			m_tagHash = Animator.StringToHash(tag ?? "");
			m_normalizedTime = normalizedTime;
			m_length = length;
			m_speed = speed;
			m_loop = loop;
		}

		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == m_fullPathHash || hash == m_shortNameHash;
		}
		public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tagHash; }

		public int fullPathHash { get { return m_fullPathHash; } }
		public int shortNameHash { get { return m_shortNameHash; } }
		public int nameHash { get { return m_fullPathHash; } }
		public int tagHash { get { return m_tagHash; } }
		public float normalizedTime { get { return m_normalizedTime; } }
		public float length { get { return m_length; } }
		public float speed { get { return m_speed; } }
		public bool loop { get { return m_loop; } }
	}
}

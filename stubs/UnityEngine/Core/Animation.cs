// Stand-in for UnityEngine.Animation (legacy) and AnimationState: keeps its clips' states and what it is told to play.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable
	{
		[SerializeField] AnimationClip m_Animation;
		[SerializeField] AnimationClip[] m_Animations = new AnimationClip[0];
		[SerializeField] bool m_PlayAutomatically = true;
		Dictionary<string, AnimationState> m_states;

		public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }
		public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

		Dictionary<string, AnimationState> States
		{
			get
			{
				if (m_states == null)
				{
					m_states = new Dictionary<string, AnimationState>();
					foreach (AnimationClip c in m_Animations)
						if (c != null)
							m_states[c.name] = new AnimationState(c.name, c);
					if (m_Animation != null && !m_states.ContainsKey(m_Animation.name))
						m_states[m_Animation.name] = new AnimationState(m_Animation.name, m_Animation);
				}
				return m_states;
			}
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState state;
				if (!States.TryGetValue(name, out state))
					States[name] = state = new AnimationState(name, null);
				return state;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States.Values)
					if (s.enabled)
						return true;
				return false;
			}
		}

		public bool IsPlaying(string name) { return States.ContainsKey(name) && States[name].enabled; }

		public bool Play() { return m_Animation != null && Play(m_Animation.name); }

		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			foreach (AnimationState s in States.Values)
				s.enabled = false;
			state.time = 0f;
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in States.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		public IEnumerator GetEnumerator() { return new List<AnimationState>(States.Values).GetEnumerator(); }

		internal override void OnBecameEnabled()
		{
			if (m_PlayAutomatically)
				Play();
		}
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public string name { get; set; }
		public AnimationClip clip { get; private set; }
		public bool enabled { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float weight { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}
	}
}

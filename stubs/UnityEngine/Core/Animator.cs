// Stand-in for UnityEngine.Animator: a plain state machine run from its controller's data (see RuntimeAnimatorController),
// calling the states' StateMachineBehaviours and sending their animation events. Without a controller it keeps the
// parameters it is given and does nothing else.
using System;
using System.Collections.Generic;
using System.Text;
using Controller = UnityEngine.RuntimeAnimatorController;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		class Parameter
		{
			public Controller.ParameterType Type;
			public float Value;
		}

		class LayerState
		{
			public Controller.Layer Data;
			public Controller.State Current;
			public float Time;
			public float Weight = 1f;
			public bool Entered;
			public Controller.State PendingState;
			public float PendingTime;
		}

		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] AnimatorUpdateMode m_UpdateMode;

		readonly Dictionary<int, Parameter> m_parameters = new Dictionary<int, Parameter>();
		readonly Dictionary<Controller.State, List<StateMachineBehaviour>> m_behaviours = new Dictionary<Controller.State, List<StateMachineBehaviour>>();
		LayerState[] m_layers = new LayerState[0];
		RuntimeAnimatorController m_boundController;
		string m_pendingPlay;
		int m_pendingLayer;
		float m_pendingTime;

		public float speed { get; set; } = 1f;
		public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				if (m_activeEnabled)
				{
					OnBecameDisabled();
					Bind();
				}
			}
		}

		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return (int)~crc;
		}

		// Enabling (or activating) an Animator starts its controller afresh in its default states, with fresh behaviour
		// instances; parameters and a Play given while it was off (e.g. by a sibling's OnEnable) are kept. Disabling it
		// forgets them.
		internal override void OnBecameEnabled() { Bind(); }
		internal override void OnBecameDisabled()
		{
			m_behaviours.Clear();
			m_parameters.Clear();
			m_layers = new LayerState[0];
			m_pendingPlay = null;
		}

		bool Bound { get { return m_layers.Length > 0; } }

		void Bind()
		{
			if (m_Controller == null)
				return;
			if (m_boundController != m_Controller)
			{
				m_behaviours.Clear();
				m_boundController = m_Controller;
			}
			foreach (Controller.Parameter p in m_Controller.parameters)
			{
				Parameter old;
				int id = StringToHash(p.name);
				float value = p.type == Controller.ParameterType.Trigger ? 0f : p.@default;
				m_parameters[id] = new Parameter { Type = p.type, Value = m_parameters.TryGetValue(id, out old) ? old.Value : value };
			}
			m_layers = new LayerState[m_Controller.layers.Count];
			for (int i = 0; i < m_layers.Length; i++)
			{
				Controller.Layer layer = m_Controller.layers[i];
				m_layers[i] = new LayerState { Data = layer, Current = layer.Find(layer.defaultState) ?? (layer.states.Count > 0 ? layer.states[0] : null) };
			}
			if (m_pendingPlay != null)
				Play(m_pendingPlay, m_pendingLayer, m_pendingTime);
			m_pendingPlay = null;
		}

		void SetValue(int id, Controller.ParameterType type, float value, string name)
		{
			Parameter p;
			if (m_parameters.TryGetValue(id, out p))
				p.Value = value;
			else if (!Bound)
				m_parameters[id] = new Parameter { Type = type, Value = value };
			else
				Debug.LogWarning("Parameter '" + (name ?? id.ToString()) + "' does not exist.");
		}

		float GetValue(int id)
		{
			Parameter p;
			return m_parameters.TryGetValue(id, out p) ? p.Value : 0f;
		}

		public void SetTrigger(string name) { SetValue(StringToHash(name), Controller.ParameterType.Trigger, 1f, name); }
		public void SetTrigger(int id) { SetValue(id, Controller.ParameterType.Trigger, 1f, null); }
		public void ResetTrigger(string name) { SetValue(StringToHash(name), Controller.ParameterType.Trigger, 0f, name); }
		public void ResetTrigger(int id) { SetValue(id, Controller.ParameterType.Trigger, 0f, null); }
		public void SetBool(string name, bool value) { SetValue(StringToHash(name), Controller.ParameterType.Bool, value ? 1f : 0f, name); }
		public void SetBool(int id, bool value) { SetValue(id, Controller.ParameterType.Bool, value ? 1f : 0f, null); }
		public bool GetBool(string name) { return GetValue(StringToHash(name)) != 0f; }
		public bool GetBool(int id) { return GetValue(id) != 0f; }
		public void SetFloat(string name, float value) { SetValue(StringToHash(name), Controller.ParameterType.Float, value, name); }
		public void SetFloat(int id, float value) { SetValue(id, Controller.ParameterType.Float, value, null); }
		public float GetFloat(string name) { return GetValue(StringToHash(name)); }
		public float GetFloat(int id) { return GetValue(id); }
		public void SetInteger(string name, int value) { SetValue(StringToHash(name), Controller.ParameterType.Int, value, name); }
		public void SetInteger(int id, int value) { SetValue(id, Controller.ParameterType.Int, value, null); }
		public int GetInteger(string name) { return (int)GetValue(StringToHash(name)); }
		public int GetInteger(int id) { return (int)GetValue(id); }

		public void SetLayerWeight(int layerIndex, float weight)
		{
			if (layerIndex >= 0 && layerIndex < m_layers.Length)
				m_layers[layerIndex].Weight = weight;
		}
		public float GetLayerWeight(int layerIndex) { return layerIndex >= 0 && layerIndex < m_layers.Length ? m_layers[layerIndex].Weight : 0f; }

		// Takes effect at the Animator's next update, as in Unity. A state name may be "Layer.State"; layer -1 is the first layer that has it.
		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			if (!Bound)
			{
				m_pendingPlay = stateName;
				m_pendingLayer = layer;
				m_pendingTime = normalizedTime;
				return;
			}
			for (int i = 0; i < m_layers.Length; i++)
			{
				if (layer >= 0 && i != layer)
					continue;
				LayerState ls = m_layers[i];
				Controller.State state = ls.Data.Find(stateName);
				if (state == null)
					continue;
				if (state == ls.Current && float.IsNegativeInfinity(normalizedTime) && ls.PendingState == null)
					return;
				ls.PendingState = state;
				ls.PendingTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
				return;
			}
			Debug.LogWarning("Animator.Play: state '" + stateName + "' could not be found.");
		}

		public void StopPlayback() { }

		public bool IsInTransition(int layerIndex) { return false; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (layerIndex < 0 || layerIndex >= m_layers.Length || m_layers[layerIndex].Current == null)
				return new AnimatorStateInfo();
			return Info(m_layers[layerIndex]);
		}

		static AnimatorStateInfo Info(LayerState ls)
		{
			Controller.State s = ls.Current;
			return new AnimatorStateInfo(ls.Data.name, s.name, s.tag, ls.Time / Mathf.Max(s.length, 0.0001f), s.length, s.speed, s.loop);
		}

		// One update of every layer: enter the first state, advance time (sending the events passed), take at most one
		// transition, else OnStateUpdate.
		internal void Tick() { Update(m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime); }

		public void Update(float deltaTime)
		{
			if (m_Controller == null || !m_activeEnabled)
				return;
			float dt = deltaTime * speed;
			for (int i = 0; i < m_layers.Length && m_activeEnabled; i++)
			{
				LayerState ls = m_layers[i];
				if (ls.Current == null)
					continue;
				if (ls.PendingState != null)
				{
					Controller.State next = ls.PendingState;
					ls.PendingState = null;
					if (ls.Entered)
						Call(ls, i, Phase.Exit);
					Enter(ls, i, next, ls.PendingTime * next.length);
					continue;
				}
				if (!ls.Entered)
				{
					Enter(ls, i, ls.Current, 0f);
					continue;
				}
				float before = ls.Time;
				ls.Time += dt * ls.Current.speed;
				SendEvents(ls.Current, before, ls.Time);
				if (!m_activeEnabled)
					return;
				Controller.Transition transition = FindTransition(ls);
				if (transition != null)
				{
					foreach (Controller.Condition c in transition.conditions)
					{
						Parameter p;
						if (m_parameters.TryGetValue(StringToHash(c.parameter), out p) && p.Type == Controller.ParameterType.Trigger)
							p.Value = 0f;
					}
					Call(ls, i, Phase.Exit);
					Enter(ls, i, ls.Data.Find(transition.to), 0f);
				}
				else
					Call(ls, i, Phase.Update);
			}
		}

		void Enter(LayerState ls, int layer, Controller.State state, float time)
		{
			ls.Current = state;
			ls.Time = time;
			ls.Entered = true;
			Call(ls, layer, Phase.Enter);
			if (time == 0f)
				SendEvents(state, -1f, 0f);
		}

		// The state's animation events from `from` (not included) to `to` seconds into it, each sent to the scripts of the
		// animator's object as Unity does; a looping state's come round again each cycle.
		void SendEvents(Controller.State state, float from, float to)
		{
			float cycle = state.loop ? state.length : 0f;
			foreach (AnimationEvent e in state.events)
				for (float t = cycle > 0f ? e.time + Mathf.Max(0f, Mathf.Floor((from - e.time) / cycle)) * cycle : e.time; t <= to; t += cycle)
				{
					if (t > from)
					{
						bool received = false;
						foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
							received |= Messages.Send(b, e.functionName);
						if (!received)
							Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' has no receiver! Are you missing a component?");
					}
					if (cycle <= 0f)
						break;
				}
		}

		Controller.Transition FindTransition(LayerState ls)
		{
			float normalizedTime = Info(ls).normalizedTime;
			foreach (bool fromAny in new[] { true, false })
				foreach (Controller.Transition t in ls.Data.transitions)
				{
					if ((t.from == "Any") != fromAny || !fromAny && t.from != ls.Current.name)
						continue;
					Controller.State target = ls.Data.Find(t.to);
					if (target == null || fromAny && target == ls.Current && !t.canTransitionToSelf)
						continue;
					if (t.hasExitTime && normalizedTime < t.exitTime)
						continue;
					if (t.conditions.TrueForAll(Holds))
						return t;
				}
			return null;
		}

		bool Holds(Controller.Condition c)
		{
			Parameter p;
			if (!m_parameters.TryGetValue(StringToHash(c.parameter), out p))
				return false;
			switch (c.mode)
			{
				case Controller.ConditionMode.If: return p.Value != 0f;
				case Controller.ConditionMode.IfNot: return p.Value == 0f;
				case Controller.ConditionMode.Greater: return p.Value > c.threshold;
				case Controller.ConditionMode.Less: return p.Value < c.threshold;
				case Controller.ConditionMode.Equals: return p.Value == c.threshold;
				default: return p.Value != c.threshold;
			}
		}

		enum Phase { Enter, Update, Exit }

		void Call(LayerState ls, int layer, Phase phase)
		{
			AnimatorStateInfo info = Info(ls);
			foreach (StateMachineBehaviour b in Behaviours(ls.Current))
			{
				try
				{
					if (phase == Phase.Enter)
						b.OnStateEnter(this, info, layer);
					else if (phase == Phase.Update)
						b.OnStateUpdate(this, info, layer);
					else
						b.OnStateExit(this, info, layer);
				}
				catch (Exception e)
				{
					Debug.LogException(e, this);
				}
			}
		}

		// Each Animator has its own instances of its states' behaviours.
		List<StateMachineBehaviour> Behaviours(Controller.State state)
		{
			List<StateMachineBehaviour> list;
			if (!m_behaviours.TryGetValue(state, out list))
			{
				list = new List<StateMachineBehaviour>();
				foreach (StateMachineBehaviour template in state.behaviours)
					if (template != null)
						list.Add(Instantiate(template));
				m_behaviours[state] = list;
			}
			return list;
		}
	}
}

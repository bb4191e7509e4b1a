// Stand-in for UnityEngine.RuntimeAnimatorController: an Animator's state machine as data.
// src/Resources/Animators/<Name>.json:
//   {"m_Script":"RuntimeAnimatorController",
//    "parameters":[{"name":"Garage","type":"Trigger"},{"name":"InHangar","type":"Bool","default":false},
//                  {"name":"Speed","type":"Float","default":0},{"name":"Phase","type":"Int","default":0}],
//    "layers":[{"name":"Base Layer","defaultState":"Splash",
//      "states":[{"name":"Splash","tag":"","length":1.0,"speed":1.0,"loop":false,
//                 "behaviours":[{"m_Script":"TransitionStateBehaviour", <its serialised fields>}],
//                 "events":[{"time":0.5,"functionName":"FadeInHUD"}]}],
//      "transitions":[{"from":"Splash" (or "Any"),"to":"Garage","conditions":[{"parameter":"Garage","mode":"If"}],
//                      "hasExitTime":false,"exitTime":1.0}]}]}
// Condition modes: If, IfNot, Greater, Less, Equals, NotEqual (with "threshold"). A transition is instant; one fires
// per layer per update; a trigger is consumed by the transition that uses it; an exit-time transition fires once
// normalizedTime >= exitTime; an "Any" transition does not re-enter the current state unless "canTransitionToSelf".
// A state's events are its animation's: at their time (seconds into the state) the function is called on the animator's
// object. An Animator refers to its controller by path in its serialised field "m_Controller" ("Animators/<Name>").
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal enum ParameterType { Float, Int, Bool, Trigger }
		internal enum ConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }

		[Serializable]
		internal class Parameter
		{
			public string name;
			public ParameterType type;
			public float @default;
		}

		[Serializable]
		internal class State
		{
			public string name;
			public string tag = "";
			public float length = 1f;
			public float speed = 1f;
			public bool loop;
			public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
			public List<AnimationEvent> events = new List<AnimationEvent>();
		}

		[Serializable]
		internal class Condition
		{
			public string parameter;
			public ConditionMode mode;
			public float threshold;
		}

		[Serializable]
		internal class Transition
		{
			public string from;
			public string to;
			public List<Condition> conditions = new List<Condition>();
			public bool hasExitTime;
			public float exitTime = 1f;
			public bool canTransitionToSelf;
		}

		[Serializable]
		internal class Layer
		{
			public string name = "Base Layer";
			public string defaultState;
			public List<State> states = new List<State>();
			public List<Transition> transitions = new List<Transition>();

			public State Find(string stateName) { return states.Find(s => s.name == stateName || name + "." + s.name == stateName); }
		}

		[SerializeField] internal List<Parameter> parameters = new List<Parameter>();
		[SerializeField] internal List<Layer> layers = new List<Layer>();
	}
}

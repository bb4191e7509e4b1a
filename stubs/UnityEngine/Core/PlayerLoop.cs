// Part of the UnityEngine stand-in: the player loop the start calls to run frames with a fixed frame time,
// and the scene's registry of live objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		class PendingInvoke
		{
			public MonoBehaviour Target;
			public string Method;
			public double Due;
			public float Repeat;
		}

		static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		static readonly List<Animator> s_animators = new List<Animator>();
		static readonly List<MonoBehaviour> s_pendingStarts = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, double>> s_pendingDestroys = new List<KeyValuePair<Object, double>>();
		static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
		static double s_fixedAccumulator;

		// Seconds of one frame (default 1/30 s).
		public static float FrameTime = 1f / 30f;

		// Raised at the end of every frame.
		public static event Action FrameEnded;
		// Raised by Reset once every object is destroyed, for the other stand-ins to clear their state.
		public static event Action Resetting;
		// Raised after each FixedUpdate pass: the physics step of the stand-in's components.
		internal static event Action FixedStep;

		internal static bool InFixedStep { get; private set; }

		internal static IEnumerable<GameObject> GameObjects
		{
			get
			{
				foreach (GameObject go in s_gameObjects.ToArray())
					if (!go.m_destroyed)
						yield return go;
			}
		}

		internal static void Register(GameObject go) { s_gameObjects.Add(go); }
		internal static void Register(Component c)
		{
			if (c is MonoBehaviour)
				s_behaviours.Add((MonoBehaviour)c);
			else if (c is Animator)
				s_animators.Add((Animator)c);
		}

		internal static void QueueStart(MonoBehaviour behaviour) { s_pendingStarts.Add(behaviour); }

		internal static void QueueDestroy(Object obj, float delay)
		{
			s_pendingDestroys.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));
		}

		// Active scene objects of a type: components (or interfaces) and GameObjects.
		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in GameObjects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.m_components.ToArray())
					if (!c.m_destroyed && type.IsInstanceOfType(c))
						yield return c;
			}
		}

		// One frame: Start, FixedUpdate, Update, Invoke, coroutines, animators, LateUpdate, end-of-frame coroutines, destroys.
		public static void Step()
		{
			Time.Advance(FrameTime);

			MonoBehaviour[] starting = s_pendingStarts.ToArray();
			s_pendingStarts.Clear();
			foreach (MonoBehaviour b in starting)
				if (!b.m_destroyed && !b.m_started && b.m_activeEnabled)
				{
					b.m_started = true;
					Messages.Send(b, "Start");
				}

			s_fixedAccumulator += Time.deltaTime;
			while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
			{
				s_fixedAccumulator -= Time.fixedDeltaTime;
				InFixedStep = true;
				SendToAll("FixedUpdate");
				if (FixedStep != null)
					FixedStep();
				Coroutine.Resume(Coroutine.Phase.FixedUpdate);
				InFixedStep = false;
			}

			SendToAll("Update");
			RunInvokes();
			Coroutine.Resume(Coroutine.Phase.Update);
			foreach (Animator animator in s_animators.ToArray())
				if (!animator.m_destroyed)
					animator.Tick();
			SendToAll("LateUpdate");
			Coroutine.Resume(Coroutine.Phase.EndOfFrame);
			RunDestroys();

			if (FrameEnded != null)
				FrameEnded();
		}

		// Runs frames for `seconds` of unscaled time.
		public static void Run(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds / FrameTime - 1e-4f);
			for (int i = 0; i < frames; i++)
				Step();
		}

		// Sends OnApplicationPause(paused) to every active behaviour, as the player does when the app loses or regains focus.
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (!b.m_destroyed && b.m_activeEnabled)
					Messages.Send(b, "OnApplicationPause", paused);
		}

		// For tests: destroys every object and clears the engine's state.
		public static void Reset()
		{
			for (int pass = 0; pass < 5 && s_gameObjects.Exists(go => !go.m_destroyed); pass++)  // OnDestroy may make new objects
				foreach (GameObject go in s_gameObjects.ToArray())
					if (!go.m_destroyed && go.transform.parent == null)
						go.DestroyNow();
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_animators.Clear();
			s_pendingStarts.Clear();
			s_pendingDestroys.Clear();
			s_invokes.Clear();
			s_fixedAccumulator = 0;
			Coroutine.Clear();
			Time.Reset();
			Application.Reset();
			Resources.ClearCache();
			DropDestroyedHandlers();
			if (Resetting != null)
				Resetting();
		}

		// The game's static delegates (events of objects that live for the whole game) let go of the handlers of the
		// objects just destroyed, as a new play session starts without them.
		static List<System.Reflection.FieldInfo> s_staticDelegates;

		static void DropDestroyedHandlers()
		{
			if (s_staticDelegates == null)
			{
				s_staticDelegates = new List<System.Reflection.FieldInfo>();
				foreach (Type type in typeof(Object).Assembly.GetTypes())
					if (!type.ContainsGenericParameters && !(type.Namespace ?? "").StartsWith("UnityEngine"))
						foreach (System.Reflection.FieldInfo f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
							if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsLiteral && !f.IsInitOnly)
								s_staticDelegates.Add(f);
			}
			foreach (System.Reflection.FieldInfo f in s_staticDelegates)
			{
				Delegate handlers = (Delegate)f.GetValue(null);
				if (handlers == null)
					continue;
				Delegate kept = null;
				foreach (Delegate handler in handlers.GetInvocationList())
				{
					Object target = handler.Target as Object;
					if (ReferenceEquals(target, null) || !target.m_destroyed)
						kept = Delegate.Combine(kept, handler);
				}
				f.SetValue(null, kept);
			}
		}

		static void SendToAll(string message)
		{
			foreach (MonoBehaviour b in s_behaviours.ToArray())
				if (b.m_started && b.m_activeEnabled && !b.m_destroyed)
					Messages.Send(b, message);
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
		{
			s_invokes.Add(new PendingInvoke { Target = target, Method = method, Due = Time.s_time + time, Repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour target, string method)
		{
			s_invokes.RemoveAll(i => i.Target == target && (method == null || i.Method == method));
		}

		internal static bool IsInvoking(MonoBehaviour target, string method)
		{
			return s_invokes.Exists(i => i.Target == target && (method == null || i.Method == method));
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke invoke in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(invoke) || Time.s_time < invoke.Due - 1e-6)
					continue;
				if (invoke.Repeat > 0f)
					invoke.Due += invoke.Repeat;
				else
					s_invokes.Remove(invoke);
				if (!invoke.Target)
					continue;
				System.Reflection.MethodInfo method = Messages.Find(invoke.Target.GetType(), invoke.Method);
				if (method == null)
					Debug.LogError("Trying to Invoke method: " + invoke.Target.GetType().Name + "." + invoke.Method + " couldn't be called.");
				else
					Messages.Call(invoke.Target, method, null);
			}
		}

		static void RunDestroys()
		{
			Predicate<KeyValuePair<Object, double>> due = p => Time.s_time >= p.Value - 1e-6;
			List<KeyValuePair<Object, double>> destroying = s_pendingDestroys.FindAll(due);
			s_pendingDestroys.RemoveAll(due);
			foreach (KeyValuePair<Object, double> pending in destroying)
				pending.Key.DestroyNow();
			s_gameObjects.RemoveAll(go => go.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_animators.RemoveAll(a => a.m_destroyed);
		}
	}
}

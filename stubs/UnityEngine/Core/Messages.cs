// Part of the UnityEngine stand-in: finds and calls script messages (Awake, Update, ...) by reflection, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> s_cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The most-derived declaration of a method with this name (any access) taking no argument or one of `argType`.
		internal static MethodInfo Find(Type type, string name, Type argType = null)
		{
			var key = new KeyValuePair<Type, string>(type, argType == null ? name : name + "(" + argType.Name);
			MethodInfo method;
			if (s_cache.TryGetValue(key, out method))
				return method;
			Type[] args = argType == null ? Type.EmptyTypes : new[] { argType };
			for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
				method = t.GetMethod(name, Flags, null, args, null);
			s_cache[key] = method;
			return method;
		}

		internal static bool Send(Object target, string name)
		{
			MethodInfo method = Find(target.GetType(), name);
			if (method == null)
				return false;
			Call(target, method, null);
			return true;
		}

		internal static void Send(Object target, string name, object arg)
		{
			MethodInfo method = Find(target.GetType(), name, arg.GetType());
			if (method != null)
				Call(target, method, new[] { arg });
		}

		internal static void Call(Object target, MethodInfo method, object[] args)
		{
			try
			{
				IEnumerator routine = method.Invoke(target, args) as IEnumerator;
				MonoBehaviour behaviour = target as MonoBehaviour;
				if (routine != null && behaviour != null)
					behaviour.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException, target);
			}
		}
	}
}

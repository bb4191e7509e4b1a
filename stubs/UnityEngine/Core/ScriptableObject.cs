// Stand-in for UnityEngine.ScriptableObject: a data object (Awake/OnEnable on creation, OnDisable/OnDestroy on Destroy).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		bool m_enabled;

		public static ScriptableObject CreateInstance(string className)
		{
			Type type = SerializedData.FindType(className);
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type))
			{
				Debug.LogError("Instance of " + className + " couldn't be created because there is no script with that name.");
				return null;
			}
			return CreateInstance(type);
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = CreateRaw(type);
			so.Activate();
			return so;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		// An instance without messages, for the loader to fill before Activate.
		internal static ScriptableObject CreateRaw(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			SerializedData.FillDefaults(so);
			return so;
		}

		internal void Activate()
		{
			Messages.Send(this, "Awake");
			m_enabled = true;
			Messages.Send(this, "OnEnable");
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
				return;
			if (m_enabled)
				Messages.Send(this, "OnDisable");
			m_enabled = false;
			Messages.Send(this, "OnDestroy");
			m_destroyed = true;
		}
	}
}

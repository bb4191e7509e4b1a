// Stand-in for UnityEngine.GameObject: components, active state, tags, layers and Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_isAsset;  // a prefab template or an object being built: outside the scene, gets no messages
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components)
				AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = new Transform();
			AttachComponent(m_transform);
			if (!asset)
				PlayerLoop.Register(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		public string tag { get { return m_tag; } set { m_tag = value; } }
		public int layer { get; set; }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return !m_isAsset && !m_destroyed && ActiveInTree; } }
		internal bool ActiveInTree
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.ActiveInTree); }
		}

		public bool CompareTag(string tag) { return m_tag == tag; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			RefreshHierarchy();
		}

		// Brings every behaviour below this object in line with its active state (Awake, OnEnable, OnDisable).
		internal void RefreshHierarchy()
		{
			foreach (Component c in m_components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b != null && c.m_gameObject == this && !c.m_destroyed)
					b.Refresh();
			}
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.RefreshHierarchy();
		}

		internal void AttachComponent(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (!m_isAsset)
				PlayerLoop.Register(c);
		}

		// Creates a component without messages (the caller refreshes it).
		internal Component CreateComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_transform is RectTransform))
					m_transform.ReplaceWith(new RectTransform());
				return m_transform;
			}
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
			{
				Debug.LogError("AddComponent: cannot add " + type.Name + " to " + name);
				return null;
			}
			if (type.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(type) != null)
				return null;
			Component c = (Component)Activator.CreateInstance(type, true);
			SerializedData.FillDefaults(c);
			AttachComponent(c);
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type required in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (required != null && GetComponent(required) == null)
						CreateComponent(required);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			int before = m_components.Count;
			Component c = CreateComponent(componentType);
			if (c != null)
				foreach (Component added in m_components.GetRange(before, m_components.Count - before))
					if (added is Behaviour)
						((Behaviour)added).Refresh();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type) { return Collect<Component>(type, false, false).ToArray(); }
		public T[] GetComponents<T>() { return Collect<T>(typeof(T), false, false).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(Collect<T>(typeof(T), false, false)); }

		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> found = Collect<Component>(type, true, includeInactive, true);
			return found.Count > 0 ? found[0] : null;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect<T>(typeof(T), true, includeInactive).ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(Collect<T>(typeof(T), true, includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Collect<Component>(type, true, includeInactive).ToArray(); }

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (t.gameObject.ActiveInTree)
				{
					Component c = t.gameObject.GetComponent(type);
					if (c != null)
						return c;
				}
			return null;
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.gameObject.ActiveInTree)
					found.AddRange(t.gameObject.Collect<T>(typeof(T), false, true));
			return found.ToArray();
		}

		List<T> Collect<T>(Type type, bool children, bool includeInactive, bool firstOnly = false)
		{
			List<T> found = new List<T>();
			Collect(type, children, includeInactive, firstOnly, found);
			return found;
		}

		void Collect<T>(Type type, bool children, bool includeInactive, bool firstOnly, List<T> found)
		{
			if (children && !includeInactive && !ActiveInTree)
				return;
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					found.Add((T)(object)c);
					if (firstOnly)
						return;
				}
			if (children)
				foreach (Transform child in m_transform.m_children)
				{
					child.gameObject.Collect(type, true, includeInactive, firstOnly, found);
					if (firstOnly && found.Count > 0)
						return;
				}
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString(), typeof(MeshRenderer));
			if (type == PrimitiveType.Cube)
				go.AddComponent<BoxCollider>();
			return go;
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in PlayerLoop.GameObjects)
			{
				if (!go.activeInHierarchy || go.name != path[0])
					continue;
				if (path.Length == 1)
					return go;
				if (go.m_transform.m_parent == null)
				{
					Transform found = go.m_transform.Find(path[1]);
					if (found != null && found.gameObject.activeInHierarchy)
						return found.gameObject;
				}
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in PlayerLoop.GameObjects)
				if (go.activeInHierarchy && go.m_tag == tag)
					found.Add(go);
			return found.ToArray();
		}

		internal override void DestroyNow()
		{
			if (m_destroyed)
				return;
			SendDestroyMessages();
			if (m_transform.m_parent != null)
				m_transform.m_parent.m_children.Remove(m_transform);
			m_transform.m_parent = null;
			MarkDestroyed();
		}

		void SendDestroyMessages()
		{
			foreach (Component c in m_components.ToArray())
				if (!c.m_destroyed)
					c.SendDestroyMessages();
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.SendDestroyMessages();
		}

		void MarkDestroyed()
		{
			m_destroyed = true;
			foreach (Component c in m_components)
				c.m_destroyed = true;
			foreach (Transform child in m_transform.m_children)
				child.gameObject.MarkDestroyed();
		}
	}
}

// Part of the UnityEngine stand-in: Object.Instantiate, a deep copy of a GameObject hierarchy (or of an asset)
// with its serialised field values, references inside the copied hierarchy pointing at the copies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (!original)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceObject = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (sourceObject == null)
			{
				Object copy = (Object)SerializedData.CreateInstance(original.GetType());
				SerializedData.CopyFields(original, copy, o => o);
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject)
					((ScriptableObject)copy).Activate();
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(sourceObject, map);
			Func<Object, Object> remap = o =>
			{
				Object mapped;
				return !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : o;
			};
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component)
					SerializedData.CopyFields(pair.Key, pair.Value, remap);
			clone.name = sourceObject.name + "(Clone)";

			Transform t = clone.transform;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.m_children.Add(t);
			}
			if (position.HasValue)
			{
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent == null || worldPositionStays)
			{
				t.position = sourceObject.transform.position;
				t.rotation = sourceObject.transform.rotation;
			}
			EnterScene(clone);
			clone.RefreshHierarchy();
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name, true);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.hideFlags = source.hideFlags;
			clone.m_activeSelf = source.m_activeSelf;
			map[source] = clone;
			foreach (Component c in source.m_components)
			{
				if (c.m_destroyed)
					continue;
				Component copy;
				if (c is Transform)
				{
					if (c is RectTransform)
						clone.m_transform.ReplaceWith(new RectTransform());
					copy = clone.m_transform;
				}
				else
				{
					copy = (Component)Activator.CreateInstance(c.GetType(), true);
					clone.AttachComponent(copy);
				}
				map[c] = copy;
			}
			foreach (Transform child in source.transform.m_children)
			{
				GameObject childClone = CloneTree(child.gameObject, map);
				childClone.transform.m_parent = clone.transform;
				clone.transform.m_children.Add(childClone.transform);
			}
			return clone;
		}

		static void EnterScene(GameObject go)
		{
			go.m_isAsset = false;
			PlayerLoop.Register(go);
			foreach (Component c in go.m_components)
				PlayerLoop.Register(c);
			foreach (Transform child in go.transform.m_children)
				EnterScene(child.gameObject);
		}
	}
}

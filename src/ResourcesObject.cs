using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// A serialised reference to an asset under Resources, loaded only when needed.
/// </summary>
[Serializable]
public class ResourcesObject
{
	[SerializeField]
	private string m_path;

	[NonSerialized]
	private Object m_loaded;

	public bool IsValid()
	{
		return !string.IsNullOrEmpty(m_path);
	}

	public T LoadAs<T>() where T : Object
	{
		return LoadAs<T>(true);
	}

	// keepLoaded: hold the asset until Unload(), so later loads return it at once.
	public T LoadAs<T>(bool keepLoaded) where T : Object
	{
		T asset = m_loaded as T;
		if (asset != null || !IsValid())
		{
			return asset;
		}

		asset = Resources.Load<T>(m_path);
		if (asset == null)
		{
			Debug.LogWarning("ResourcesObject: nothing to load at " + m_path);
		}
		if (keepLoaded)
		{
			m_loaded = asset;
		}
		return asset;
	}

	public void Unload()
	{
		m_loaded = null;
	}
}

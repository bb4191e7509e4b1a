// Stands in for the Steamworks.NET sample's SteamManager: the component that holds the Steam API
// open; here the stand-in client is always running, so it is initialised once it exists.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	private static SteamManager s_instance;

	private bool m_bInitialized;

	private static SteamManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new GameObject("SteamManager").AddComponent<SteamManager>();
			}
			return s_instance;
		}
	}

	public static bool Initialized
	{
		get { return Instance.m_bInitialized; }
	}

	private void Awake()
	{
		s_instance = this;
		m_bInitialized = true;
	}
}

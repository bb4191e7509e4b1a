using UnityEngine;

/// <summary>
/// Keeps its object only on the chosen platform: it is switched off everywhere else.
/// </summary>
public class DisableByPlatform : MonoBehaviour
{
	public enum Platforms
	{
		iOS,
		Android,
		Desktop,
	}

	public Platforms Platform;

	private void Awake()
	{
		if (Current() != Platform)
		{
			gameObject.SetActive(false);
		}
	}

	private static Platforms Current()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer: return Platforms.iOS;
			case RuntimePlatform.Android: return Platforms.Android;
			default: return Platforms.Desktop;
		}
	}
}

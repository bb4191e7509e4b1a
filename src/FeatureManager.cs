using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Which of the game's features run on this platform: the platform's feature set is loaded from
/// Resources/Features/Desktop, Android or IPhone. Steam runs with the desktop players.
/// </summary>
public class FeatureManager : Singleton<FeatureManager>
{
	public enum Feature
	{
		Steamworks,
		SocialShare,
	}

	private const string FeatureSetPath = "Features/";

	private PlatformFeatureSet m_featureSet;

	public PlatformFeatureSet FeatureSet
	{
		get
		{
			if (m_featureSet == null)
			{
				string path = FeatureSetPath + PlatformGroup(Application.platform);
				m_featureSet = Resources.Load<PlatformFeatureSet>(path);
				if (m_featureSet == null)
				{
					Log.Error("FeatureManager: no feature set at Resources/" + path + "; every feature is off.");
					m_featureSet = ScriptableObject.CreateInstance<PlatformFeatureSet>();
				}
			}
			return m_featureSet;
		}
	}

	public bool Kiip { get { return FeatureSet.Kiip; } }
	public bool InterstitialAds { get { return FeatureSet.InterstitialAd; } }
	public bool IncentivisedVideos { get { return FeatureSet.IncentivisedVideos; } }
	public bool IAPStore { get { return FeatureSet.IAPStore; } }
	public bool InboxAd { get { return FeatureSet.InboxAd; } }
	public bool BonusMissionsEnabled { get { return FeatureSet.BonusMissionsEnabled; } }
	public int CoinMultiplier { get { return FeatureSet.CoinMultiplier; } }

	public static bool IsFeatureEnabled(Feature feature)
	{
		switch (feature)
		{
			case Feature.Steamworks:
				return PlatformGroup(Application.platform) == "Desktop";
			case Feature.SocialShare:
				return Instance.FeatureSet.SocialShare;
		}
		return false;
	}

	private static string PlatformGroup(RuntimePlatform platform)
	{
		switch (platform)
		{
			case RuntimePlatform.Android:
				return "Android";
			case RuntimePlatform.IPhonePlayer:
				return "IPhone";
			default:
				return "Desktop";
		}
	}
}

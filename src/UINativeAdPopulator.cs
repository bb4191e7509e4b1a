using System.Collections.Generic;
using UnityEngine;
using MelriLor.Core;
using MelriLor.Advertising;


/// <summary>
/// Sets up a UINativeAd with ads specific to a location.
/// </summary>
public class UINativeAdPopulator : MonoBehaviour {
	[SerializeField]
	private bool m_disableOnTV;
	[SerializeField]
	private UINativeAd m_adUI;
	[SerializeField]
	private ResourcesObject m_localAd;

	private float m_timePassed;
	private bool m_populated;
	private int m_currentCampaignId;
	private int m_currentAdIndex;
	private List<NativeAd> m_currentAds;
	private bool m_isShowingLocalAd;
	private NativeAd m_loadedLocalAd;

	/// <summary>
	/// Popuate the UI with native ads of the specified location. The populator will check
	/// the NativeAdManager for any new native ads to display.
	/// </summary>
	/// <param name="location">Location.</param>
	public void Populate(NativeAdLocation location){
		// With m_disableOnTV set and InboxAd off, populating and rotation are both skipped.
		if(m_disableOnTV && !FeatureManager.Instance.InboxAd){
			return;
		}
		NativeAdManager manager = Singleton<NativeAdManager>.Instance;
		// Ads are refetched only when the manager's id differs; both start at 0, so calls before
		// any campaign change do nothing.
		if(m_currentCampaignId != manager.AdCampaignId){
			m_currentCampaignId = manager.AdCampaignId;
			m_timePassed = 0f;
			m_currentAdIndex = 0;
			m_currentAds = manager.GetAds(location);
			if(m_currentAds != null && m_currentAds.Count > 0){
				// found some ads to show!
				m_populated = true;
				// Set to -1 so ChangeAd's increment shows index 0 first.
				m_currentAdIndex = -1;
				// setup the UI and prepare for advert rotation
				ChangeAd();
				SetAdActive(true);
			}else{
				// no valid ads to show
				m_populated = false;
				// Clearing this lets Update fall back to the local ad.
				m_isShowingLocalAd = false;
				// hide the UI
				SetAdActive(false);
			}
		}else{
			Log.Debug("UINativeAdPopulator - Populate() we are already up to date!");
		}
	}
	/// <summary>
	/// Rotates Native Ads if there are enough Native Ads to rotate.
	/// </summary>
	public void Update(){
		if(m_disableOnTV && !FeatureManager.Instance.InboxAd){
			return;
		}
		if(m_populated && gameObject.activeInHierarchy){
			m_timePassed += Time.deltaTime;
			// The timer resets to 0 instead of subtracting, so overshoot time is dropped.
			if(m_timePassed >= Singleton<RemoteConfigManager>.Instance.Settings.TimeBetweenNativeAds){
				m_timePassed = 0f;
				ChangeAd();
			}
			// Online ads take priority; clearing the flag makes the local ad load again if online
			// ads stop.
			m_isShowingLocalAd = false;
		}else if(!m_isShowingLocalAd){
			ShowOfflineAd();			
		}
	}
	/// <summary>
	/// Either refreshes the UI with the current ad or changes to the next ad.
	/// </summary>
	private void ChangeAd(){
		// check setup is valid
		if(m_currentAds == null || m_adUI == null){
			return;
		}
		// unload any local ad we've loaded
		if (m_loadedLocalAd != null) {
			m_loadedLocalAd = null;
			m_localAd.Unload ();
		} 
		// reset the UI
		m_adUI.Reset();
		// check we have some valid native ads to show
		if(m_currentAds.Count == 0){
			return;
		}
		// change to the next ad
		m_currentAdIndex += 1;
		// Wraps so rotation cycles through all ads.
		if(m_currentAdIndex >= m_currentAds.Count){
			m_currentAdIndex = 0;
		}
		NativeAd ad = m_currentAds[m_currentAdIndex];
		// populate!
		m_adUI.Populate(ad);
	}
	/// <summary>
	/// Sets the NativeAdUI's gameObject active based on the specified active paramater.
	/// </summary>
	/// <param name="active">If set to <c>true</c> active.</param>
	private void SetAdActive(bool active){
		if(m_adUI != null){
			m_adUI.gameObject.SetActive(active);
		}
	}
	/// <summary>
	/// Shows a native ad stored locally within the player. This ad must be in a resources folder
	/// in Assets. 
	/// </summary>
	private void ShowOfflineAd(){
		if(m_adUI == null){
			return;
		}
		if (m_localAd != null) {
			// attempt to load any local ad we have set up
			m_loadedLocalAd = m_localAd.LoadAs<NativeAd>(true);
			if(m_loadedLocalAd != null){
				// show the ad!
				SetAdActive(true);
				m_adUI.Reset();
				m_adUI.Populate(m_loadedLocalAd);
				m_isShowingLocalAd = true;
			}
		}
		// no active ads to show, hide the UI
		if(!m_isShowingLocalAd){
			SetAdActive(false);
			m_adUI.Reset();
		}
	}
}

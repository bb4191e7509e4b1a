using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;
using MelriLor.PCubed;
using MelriLor.Advertising;

/// <summary>
/// Manages any active NativeAd Campaigns and extracts Native Ads from them.
/// </summary>
public class NativeAdManager : Singleton<NativeAdManager> {
	/// <summary>
	/// An event fired by the NativeAdManager when a new ad campaign AssetBundle has been received/downloaded.
	/// You should subscribe to this event with [NativeAdManager.CampaignReady += MyCallback] when you want to
	/// retrieve new ads.
	/// </summary>
	public static event System.Action CampaignReady;
	/// <summary>
	/// An event fired by the NativeAdManager when its ad campaign has expired.
	/// If you are showing native ads, subscribe to this event with [NativeAdManager.CampaignExpired += MyCallback] 
	/// so you can stop showing native ads that about to become invalid.
	/// </summary>
	public static event System.Action CampaignExpired;
	/// <summary>
	/// The currently active ad campaign id. This will be incremented after a new campaign bundle has downloaded and extracted
	/// its assets or when the campaign has expired.
	/// </summary>
	public int AdCampaignId { get { return m_adCampaignId; } }

	/// <summary>
	/// Defines the state a campaign is in.
	/// </summary>
	private enum CampaignState {
		/// <summary>
		/// The bundle cannot do anything. This state should never be seen, it is only here for safety.
		/// </summary>
		none,
		/// <summary>
		/// This bundle has recieved its message but is waiting to begin downloading.
		/// </summary>
		readyToDownload,
		/// <summary>
		/// This bundle is currently downloading its asset bundle.
		/// </summary>
		downloading,
		/// <summary>
		/// This bundle has failed to download its asset bundle.
		/// </summary>
		downloadFailed,
		/// <summary>
		/// This bundle has succesfully downloaded its asset bundle but is waiting to be loaded.
		/// </summary>
		downloadSucceeded,
		/// <summary>
		/// This bundle has succesfully downloaded its assets bundle and loaded all its assets.
		/// </summary>
		loadSucceeded,
		/// <summary>
		/// This bundle has succesfully downloaded its assets bundle but has failed to load its assets.
		/// </summary>
		loadFailed,
		/// <summary>
		/// This bundle has been expired.
		/// </summary>
		expired,
	}
	/// <summary>
	/// A basic container for a campaign, its asset bundle and data related to it.
	/// </summary>
	private class CampaignBundle {
		/// <summary>
		/// Normal flow: readyToDownload, downloading, then downloadFailed or downloadSucceeded,
		/// then loadSucceeded or loadFailed.
		/// </summary>
		public CampaignState State;
		// the sent game message that contains the asset bundle
		public GameMessage Message;
		// the downloaded asset bundle (www object)
		public WWW Payload;
		// an array of NativeAdCampaigns loaded from a NativeAdCampaign asset bundle
		public NativeAdCampaign[] Campaigns;
	}

	// when this number increments it means there is an opportunity for new native ads
	private int m_adCampaignId;
	// is an AssetBundle currently downloading? (Only use one download at a time to save resources)
	private bool m_downloadInProgress;
	// all the campaign AssetBundles this app is currently aware of
	private List<CampaignBundle> m_campaignBundles = new List<CampaignBundle>();

	/// <summary>
	/// Recieves an ad campaign message.
	/// </summary>
	/// <param name="msg">MSG.</param>
	public void ReceivedAdCampaignMessage(GameMessage msg){
		// Null messages and messages whose GUID is already tracked are ignored, including expired
		// ones, so one message is never loaded twice.
		if(!ValidAdMessage(msg)){
			return;
		}
		if(msg.HasPayload){
			CampaignBundle bundle = new CampaignBundle();
			bundle.State = CampaignState.readyToDownload;
			bundle.Message = msg;
			// can only download one at a time so this campaign will be queued if something
			// is already downloading.
			if(!m_downloadInProgress){
				m_downloadInProgress = true;
				bundle.State = CampaignState.downloading;
				CoreObjectManager.Downloader.DownloadPayload(bundle.Message.PayloadDescription, bundle.Message, OnPayloadDownloaded);
			}else{
				Log.Debug("Cannot download this ad campaign right now! Currently waiting for another campaign to finish downloading!");
			}
			m_campaignBundles.Add(bundle);
		}else{
			// A message without a payload is not recorded, so the same message can be accepted
			// later.
			Log.Debug("Cannot load native ad campaign! Msg has no payload!");
		}
	}
	/// <summary>
	/// Expires the campaign that matches the message id recieved from this message
	/// and sends out the campaign expired event.
	/// </summary>
	/// <param name="expiredMsg">Expired message.</param>
	public void AdCampaignMessageExpired(GameMessage expiredMsg){
		if(expiredMsg == null){
			return;
		}
		// The id changes even when no tracked bundle matches, so populators refetch on every
		// expiry.
		m_adCampaignId += 1;
		for(int i = 0; i < m_campaignBundles.Count; ++i){
			CampaignBundle bundle = m_campaignBundles[i];
			if(bundle == null){
				continue;
			}
			if(bundle.Message != null && bundle.Message.GUID == expiredMsg.GUID){
				// The expired bundle stays in the list: GetAds skips it, and its GUID still blocks
				// the same message.
				bundle.State = CampaignState.expired;
				break;
			}
		}
		if (CampaignExpired != null) {
			CampaignExpired ();
		}
	}
	/// <summary>
	/// Determines if the message is different to the ad campaign the manager is currently using.
	/// </summary>
	/// <returns><c>true</c> if valid ad message the specified msg; otherwise, <c>false</c>.</returns>
	/// <param name="msg">Message.</param>
	private bool ValidAdMessage(GameMessage msg){
		bool valid = true;
		if(msg == null){
			valid = false;
		}else{
			for(int i = 0; i < m_campaignBundles.Count; ++i){
				CampaignBundle bundle = m_campaignBundles[i];
				if(bundle != null && bundle.Message != null && bundle.Message.GUID == msg.GUID){
					valid = false;
					break;
				}
			}
		}
		return valid;
	}
	/// <summary>
	/// Gets the ad version from message data.
	/// </summary>
	/// <returns>The ad version from message.</returns>
	/// <param name="msg">Message.</param>
	private int GetAdVersionFromMsg(GameMessage msg){
		// Returns 0 for a null message or when no version value can be read.
		if(msg == null){
			return 0;
		}
		int version = 0;
		if(!Helpers.TryGetNumericValue<int>(msg.Data, GameMessageConstants.AdCampaignVersion, version, out version)){
			Log.Debug("Cannot find ad campaign version in game message!");
		}
		return version;
	}
	/// <summary>
	/// Raises the payload downloaded event.
	/// </summary>
	/// <param name="obj">payload identifier which should be just the message the payload is associated with.</param>
	/// <param name="payload">The downloaded payload.</param>
	private void OnPayloadDownloaded(object obj, WWW payload){
		// Cleared before any check, so even a callback that returns early frees the single
		// download slot.
		m_downloadInProgress = false;
		// The identifier is the message that was passed in when the download started.
		GameMessage msg = obj as GameMessage;
		CampaignBundle campaign = null;
		if(msg == null){
			Log.Warning("Something went wrong and we dont have the message this ad payload is from.");
			return;
		}
		// find the bundle that the download was for
		for(int i = 0; i < m_campaignBundles.Count; ++i){
			CampaignBundle bundle = m_campaignBundles[i];
			if(bundle == null){
				continue;
			}
			if(bundle.Message != null && bundle.Message.GUID == msg.GUID){
				campaign = bundle;
				break;
			}
		}
		if(campaign == null){
			Log.Warning("Something went wrong and we cant find the capaign bundle this payload is for.");
			return;
		}
		// process the download
		if(payload == null){
			campaign.State = CampaignState.downloadFailed;
		}else if(!string.IsNullOrEmpty(payload.error) || !payload.isDone){
			Log.Debug("Failed to download Ad Campaign Payload! error: "+payload.error);
			campaign.State = CampaignState.downloadFailed;
		}
		// extract the assets from the payload if the download succeeded
		if(campaign.State != CampaignState.downloadFailed){
			campaign.State = CampaignState.downloadSucceeded;
			campaign.Payload = payload;
			ExtractAssetsFromPayload(campaign);
		}
		// announce the next campaign has been extracted!
		if(campaign.State == CampaignState.loadSucceeded){
			// The id is bumped only on a successful load; populators compare it to decide whether
			// to fetch ads again.
			m_adCampaignId += 1;
			if (CampaignReady != null) {
				CampaignReady ();
			}
		}
		// Reached only after a matched callback; it starts at most one queued download.
		CheckForPendingDownloads();
	}
	/// <summary>
	/// Extracts the assets from the payload.
	/// </summary>
	private void ExtractAssetsFromPayload(CampaignBundle bundle){
		// check everything is in order
		if(bundle == null){
			Log.Debug("Cannot extract assets from payload! bundle not valid!");
			return;
		}
		if(bundle.Payload == null){
			Log.Debug("Cannot extract assets from payload! Payload not valid!");
			bundle.State = CampaignState.loadFailed;
			return;	
		}
		// check we have a valid assetbundle
		if(bundle.Payload.assetBundle == null){
			Log.Debug("Cannot extract assets from payload! AssetBundle not available!");
			bundle.State = CampaignState.loadFailed;
			return;	
		}
		// load all campaign assets
		bundle.Campaigns = bundle.Payload.assetBundle.LoadAllAssets<NativeAdCampaign>();
		// check we have some campaigns
		if(bundle.Campaigns != null && bundle.Campaigns.Length > 0){
			Log.Debug("Found NativeAdCampaign file in payload!");
			bundle.State = CampaignState.loadSucceeded;
		}else{
			Log.Debug("Could not find NativeAdCampaign file in payload!");
			bundle.State = CampaignState.loadFailed;
		}
	}
	// check for download thats been queued
	private void CheckForPendingDownloads(){
		// Picks the first waiting bundle in list order, which is the order messages arrived.
		for(int i = 0; i < m_campaignBundles.Count; ++i){
			CampaignBundle bundle = m_campaignBundles[i];
			if(bundle == null){
				continue;
			}
			if(bundle.State == CampaignState.readyToDownload){
				m_downloadInProgress = true;
				bundle.State = CampaignState.downloading;
				CoreObjectManager.Downloader.DownloadPayload(bundle.Message.PayloadDescription, bundle.Message, OnPayloadDownloaded);
				break;
			}
		}
	}
	/// <summary>
	/// Gets all ads available for a specific ad location.
	/// </summary>
	/// <returns>The ads.</returns>
	public List<NativeAd> GetAds(NativeAdLocation location){
		// check we are looking for some ads
		if(location == NativeAdLocation.None){
			// Returns null, not an empty list, for None or when nothing is tracked; other cases
			// return a list that may be empty.
			return null;
		}
		// check we are actually managing some ads
		if(m_campaignBundles.Count == 0){
			return null;
		}
		List<NativeAd> validAds = new List<NativeAd>();
		for(int bundleIndex = 0; bundleIndex < m_campaignBundles.Count; ++bundleIndex){
			CampaignBundle bundle = m_campaignBundles[bundleIndex];
			if(bundle == null){
				continue;
			}
			// check this bundle is setup with some campaigns
			if(bundle.State != CampaignState.loadSucceeded){
				// Only loaded bundles count, and those always have at least one campaign.
				continue;
			}
			// check the campaigns for valid native ads
			for(int campaignsIndex = 0; campaignsIndex < bundle.Campaigns.Length; ++campaignsIndex){
				NativeAdCampaign campaign = bundle.Campaigns[campaignsIndex];
				if(campaign == null){
					continue;
				}
				// skip campaigns with no content
				if(!campaign.HasContent){ 
					continue;
				}
				// collect the ads for the requested location
				for(int adsIndex = 0; adsIndex < campaign.AdCount; ++adsIndex ){
					// Ads from all loaded bundles are merged in list order, so the same ad in two
					// campaigns appears twice.
					if(campaign.Ads[adsIndex] != null && campaign.Ads[adsIndex].Location == location){
						validAds.Add(campaign.Ads[adsIndex]);
					}
				}
			}
		}
		return validAds;
	}
}

/*
 * Groups native adverts into one serialised Unity asset. HasContent and AdCount treat a null ad
 * list as empty, giving false and 0.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;

namespace MelriLor.Advertising
{
	/// <summary>
	/// Native ad campaign.
	/// </summary>
	public class NativeAdCampaign : ScriptableObject
	{
		public const string ResourceDataPath = "Assets/Create/NativeAdCampaign";
		
		[SerializeField]
		private List<NativeAd> m_ads = new List<NativeAd>();

		public List<NativeAd> Ads{ get{ return m_ads;}}

		public bool HasContent { get{ return (m_ads != null) && (m_ads.Count > 0); } }
		public int  AdCount{ get{ return HasContent? m_ads.Count : 0;} }
	}
}

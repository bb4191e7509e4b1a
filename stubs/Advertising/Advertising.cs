// Stand-in for the maker's ad service: caches one interstitial and one video, filled at once while online; a filled video is reported a frame later.
using System;
using MelriLor.Core;

namespace MelriLor.Advertising
{
	public static class Advertising
	{
		static Interstitial s_interstitial;
		static Video s_video;

		static Advertising()
		{
			UnityEngine.PlayerLoop.Resetting += () => { s_interstitial = null; s_video = null; VideoReady = null; };
		}

		// A cached video has filled and can be shown (said a frame later).
		public static event Action VideoReady;

		public static void CacheInterstitial()
		{
			if (s_interstitial == null || s_interstitial.State != Interstitial.AdState.Ready)
			{
				s_interstitial = new Interstitial(NetworkState.CurrentState == NetworkState.Status.Online);
			}
		}

		public static Interstitial GetInterstitial()
		{
			return s_interstitial;
		}

		public static void CacheVideo(string placement)
		{
			if (s_video == null || s_video.State != Video.AdState.Ready)
			{
				s_video = new Video(placement, NetworkState.CurrentState == NetworkState.Status.Online);
				if (s_video.State == Video.AdState.Ready)
				{
					MelriLor.PCubed.NextFrame.Post(() => { if (VideoReady != null) VideoReady(); });
				}
			}
		}

		public static Video GetVideo()
		{
			return s_video;
		}

		internal static void Remove(object ad)
		{
			if (ad == s_interstitial)
			{
				s_interstitial = null;
			}
			if (ad == s_video)
			{
				s_video = null;
			}
		}
	}
}

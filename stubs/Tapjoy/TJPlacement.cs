// Stands in for the Tapjoy SDK's TJPlacement: a named placement whose content (the offerwall) is
// ready once requested while connected.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentDismiss;

		private readonly string m_name;
		private bool m_contentReady;

		static TJPlacement()
		{
			PlayerLoop.Resetting += () =>
			{
				OnContentReady = null;
				OnContentDismiss = null;
			};
		}

		private TJPlacement(string name)
		{
			m_name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		public string GetName()
		{
			return m_name;
		}

		public bool IsContentReady()
		{
			return m_contentReady;
		}

		public void RequestContent()
		{
			if (!Tapjoy.IsConnected)
				return;
			m_contentReady = true;
			if (OnContentReady != null)
				OnContentReady(this);
		}

		public void ShowContent()
		{
			if (!m_contentReady)
				return;
			m_contentReady = false;
			Tapjoy.ShowOfferwall(m_name);
			if (OnContentDismiss != null)
				OnContentDismiss(this);
		}
	}
}

// Stands in for the Tapjoy SDK's TapjoyUnity.Tapjoy: the connection and the offerwall currency, whose
// balance is the stand-in's own state; every request is answered at once through its events.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		internal const string CurrencyName = "Shards";
		private const int OfferwallViewType = 0;

		private static bool s_connected;
		private static int s_balance;

		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<int> OnViewWillOpen;
		public static event Action<int> OnViewDidClose;
		public static event Action<string, int> OnAwardCurrencyResponse;
		public static event Action<string> OnAwardCurrencyResponseFailure;
		public static event Action<string, int> OnSpendCurrencyResponse;
		public static event Action<string> OnSpendCurrencyResponseFailure;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;
		public static event Action<string> OnGetCurrencyBalanceResponseFailure;
		public static event Action<string, int> OnEarnedCurrency;

		static Tapjoy()
		{
			PlayerLoop.Resetting += Reset;
			PlayerLoop.FrameEnded += AutoConnect;
		}

		// On a phone the SDK connects by itself once the game is going (its auto-connect setting); offline it fails.
		private static void AutoConnect()
		{
			PlayerLoop.FrameEnded -= AutoConnect;
			if (!Application.isMobilePlatform)
				return;
			if (MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Online)
				Connect();
			else if (OnConnectFailure != null)
				OnConnectFailure();
		}

		internal static bool IsConnected
		{
			get { return s_connected; }
		}

		public static void Connect()
		{
			s_connected = true;
			if (OnConnectSuccess != null)
				OnConnectSuccess();
		}

		public static void GetCurrencyBalance()
		{
			if (!s_connected)
			{
				if (OnGetCurrencyBalanceResponseFailure != null)
					OnGetCurrencyBalanceResponseFailure("Tapjoy is not connected");
				return;
			}
			if (OnGetCurrencyBalanceResponse != null)
				OnGetCurrencyBalanceResponse(CurrencyName, s_balance);
		}

		public static void SpendCurrency(int amount)
		{
			if (!s_connected || amount < 0 || amount > s_balance)
			{
				if (OnSpendCurrencyResponseFailure != null)
					OnSpendCurrencyResponseFailure("Cannot spend " + amount + " " + CurrencyName + " of " + s_balance);
				return;
			}
			s_balance -= amount;
			if (OnSpendCurrencyResponse != null)
				OnSpendCurrencyResponse(CurrencyName, s_balance);
		}

		// The offerwall is shown and closed at once: no offer is completed, so nothing is earned.
		internal static void ShowOfferwall(string placementName)
		{
			if (OnViewWillOpen != null)
				OnViewWillOpen(OfferwallViewType);
			Debug.Log("Tapjoy: offerwall '" + placementName + "' shown and closed (" + s_balance + " " + CurrencyName + ")");
			if (OnViewDidClose != null)
				OnViewDidClose(OfferwallViewType);
		}

		private static void Reset()
		{
			s_connected = false;
			s_balance = 0;
			PlayerLoop.FrameEnded -= AutoConnect;
			PlayerLoop.FrameEnded += AutoConnect;
			OnConnectSuccess = null;
			OnConnectFailure = null;
			OnViewWillOpen = null;
			OnViewDidClose = null;
			OnAwardCurrencyResponse = null;
			OnAwardCurrencyResponseFailure = null;
			OnSpendCurrencyResponse = null;
			OnSpendCurrencyResponseFailure = null;
			OnGetCurrencyBalanceResponse = null;
			OnGetCurrencyBalanceResponseFailure = null;
			OnEarnedCurrency = null;
		}
	}
}

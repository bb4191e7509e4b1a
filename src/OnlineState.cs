/*
 * Reports whether online features can be used, based on login state, network state and, for the
 * game, a valid leaderboard; F3 forces the leaderboard announcement to expire.
 */
using UnityEngine;

[RequireComponent(typeof(FRPCubedManager))]
public class OnlineState : MelriLor.Core.Singleton<OnlineState>
{
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.F3))
		{
			LeaderboardManager.Instance.LeaderboardAnnouncementExpired();
		}
	}

	/// <summary>
	/// Same as IsPCubedOnline, but also requires a valid leaderboard.
	/// </summary>
	public bool IsGameOnline()
	{
		return FRPCubedManager.Instance.LoggedIn && MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Online && LeaderboardManager.Instance.HasValidLeaderboard;
	}

	public bool IsPCubedOnline()
	{
		return FRPCubedManager.Instance.LoggedIn && MelriLor.Core.NetworkState.CurrentState == MelriLor.Core.NetworkState.Status.Online;
	}

	public void ShowOfflineErrorMessage()
	{
		PopupManager.Instance.ShowError(PCubedErrorType.OnlineRequired, null);
	}
}

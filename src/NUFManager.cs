using MelriLor.Core;

/// <summary>
/// Steps a new player through the first-time flow: the intro, the move to the world, name entry.
/// The stage is kept in the profile (Profile.PlayerProfile.NUF).
/// </summary>
public class NUFManager : Singleton<NUFManager>
{
	// Stored as an int in the profile: keep the order.
	public enum NUFState
	{
		Intro,
		Nuw_TransitionToWorld,
		NameEntry,
		Complete,
	}

	public NUFState State
	{
		get { return Profile.PlayerProfile.NUF.State; }
		set
		{
			if (Profile.PlayerProfile.NUF.State != value)
			{
				Log.Debug("NUF: " + Profile.PlayerProfile.NUF.State + " -> " + value);
				Profile.PlayerProfile.NUF.State = value;
				Profile.PlayerProfile.NUF.Save();
			}
		}
	}

	// While the intro plays the splash screen does not lead to the garage.
	public bool ShouldSkipGarage()
	{
		return State == NUFState.Intro;
	}

	private void OnEnable()
	{
		GameEventManager.Instance.HangerEntered += OnHangarEntered;
		UserAlias.UserAliasChangedEvent += OnUserAliasChanged;
	}

	private void OnDisable()
	{
		if (GameEventManager.Instance != null)
		{
			GameEventManager.Instance.HangerEntered -= OnHangarEntered;
		}
		UserAlias.UserAliasChangedEvent -= OnUserAliasChanged;
	}

	// The hangar is entered once the intro is over, and again after the first run.
	private void OnHangarEntered()
	{
		if (State == NUFState.Intro)
		{
			State = NUFState.Nuw_TransitionToWorld;
		}
		else if (State == NUFState.Nuw_TransitionToWorld && Profile.PlayerProfile.GameStatistics.GameCount > 0)
		{
			// A name typed before this step completes the flow.
			State = string.IsNullOrEmpty(Profile.PlayerProfile.PCubed.Alias) ? NUFState.NameEntry : NUFState.Complete;
		}
	}

	private void OnUserAliasChanged()
	{
		if (State == NUFState.NameEntry)
		{
			State = NUFState.Complete;
		}
	}
}

using MelriLor.Core;

/// <summary>
/// Steps a new player through the first-time flow: the intro, the move to the world, name entry.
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

	// Kept here until Profile.PlayerProfile (which keeps it) compiles.
	public NUFState State { get; set; }

	// While the intro plays the splash screen does not lead to the garage.
	public bool ShouldSkipGarage()
	{
		return State == NUFState.Intro;
	}
}

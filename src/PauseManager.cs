using System;
using UnityEngine;

public static class PauseManager
{
    /// <summary>
    /// Time scale in effect when pausing. It is restored on resume, so a slowed or sped-up game
    /// returns to that rate.
    /// </summary>
    static float s_previousTimeScale = 1f;
    static bool s_isPaused;

    /// <summary>
    /// When true, any time based game entities should be paused.
    /// </summary>
    public static bool IsPaused
    {
        get
        {
            return s_isPaused;
        }
    }

    /// <summary>
    /// Toggles the paused state.
    /// </summary>
    public static void TogglePause()
    {
        s_isPaused = !s_isPaused;

		if (s_isPaused)
        {
            s_previousTimeScale = Time.timeScale;
            Time.timeScale = 0f;
        }
        else
        {
            Time.timeScale = s_previousTimeScale;
        }

		// Listeners get the new state after Time.timeScale has already changed.
		if (PauseToggled != null)
            PauseToggled(s_isPaused);
    }

    /// <summary>
    /// Notification. Is the game interface paused or not
    /// </summary>
	public static Action<bool> PauseToggled;
}

using MelriLor.Core;

// Over the run while the game is paused: resume (after the countdown) or end the run.
public class PausePopUp : UIPopup
{
    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void _Resume()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }

    // Closed by _Resume or by a second Pause press (ShipInput): the run goes on after the countdown (_EndRun unpauses).
    public override void OnTransitionOutFinished()
    {
        base.OnTransitionOutFinished();
        if (PauseManager.IsPaused)
        {
            UIController.Instance.RunScreen.StartCountdown();
        }
    }

    public void _EndRun()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
        if (PauseManager.IsPaused)
        {
            PauseManager.TogglePause();
        }
        Game.Instance.SetState(Game.GameState.Crash);
    }
}

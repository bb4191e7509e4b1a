using MelriLor.Core;

// The tournament has ended: close, or go and see the final scores.
public class UILeaderboardExpiredPopup : UIPopup
{
    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void _Close()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }

    public void _ShowResults()
    {
        UIController controller = UIController.Instance;
        if (controller.Transitioner.CurrentScreen != controller.GarageScreen || !NetworkState.IsOnline)
        {
            _Close();
            return;
        }

        HangarController.Instance.EnterLeaderboard();
        Singleton<PopupManager>.Instance.ClosePopup(controller.LeaderBoardScreen);
    }
}

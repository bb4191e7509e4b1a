using MelriLor.Core;

// Offers to record runs with ReplayKit.
public class ReplayKitUpsellPopup : UIPopup
{
    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void _Accept()
    {
        Profile.PlayerProfile.GameSettings.ReplayKitUpsellAccepted = true;
        Profile.PlayerProfile.GameSettings.Save();
        Singleton<ScreenRecorder>.Instance.ToggleRecordingEnabled(true);
        Singleton<PopupManager>.Instance.ClosePopup();
    }

    public void _Decline()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

using MelriLor.Core;

// Thanks the player after a store purchase.
public class UIThankYouPopUp : UIPopup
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
}

/*
 * Popup kept off the popup stack; closing dismisses it and confirming opens StorePopup.
 */
using MelriLor.Core;

public class StoreUpsellPopUp : UIPopup
{
    protected override void Awake()
    {
        ExcludeFromStack = true;
        InitialiseButtonSFX();
    }

    public void _Close()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }

    public void _Confirm()
    {
        Singleton<PopupManager>.Instance.OpenPopup<StorePopup>();
    }
}

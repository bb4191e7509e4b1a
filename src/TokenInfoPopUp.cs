/*
 * Information popup whose close and confirm handlers both close the current popup through
 * PopupManager.
 */
using MelriLor.Core;

public class TokenInfoPopUp : UIPopup
{
    protected override void Awake()
    {
        InitialiseButtonSFX();
    }

    public void _Close()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }

    public void _Confirm()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

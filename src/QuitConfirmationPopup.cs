using MelriLor.Core;
using UnityEngine;

public class QuitConfirmationPopup : UIPopup
{
    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void _Confirm()
    {
        Profile.PlayerProfile.Save();
        Application.Quit();
    }

    public void _Cancel()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

using MelriLor.Core;
using UnityEngine.UI;

public class ErrorPopup : UIPopup
{
    public Text CodeText;
    public Text MessageText;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void SetErrorInfo(string code, string message)
    {
        CodeText.text = code;
        MessageText.text = UILocalise.GetLocalizedString(message);
    }

    public void _Close()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

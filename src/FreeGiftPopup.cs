using MelriLor.Core;
using UnityEngine.UI;

// The welcome gift from the inbox: collecting it pays its rewards and marks it as read for good.
public class FreeGiftPopup : UIPopup
{
    public Text Title;
    public Text Message;
    public Text PrizesText;

    private GameMessage m_message;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void Populate(GameMessage message)
    {
        m_message = message;
        Title.text = message.Title;
        Message.text = message.Text;
        PrizesText.text = PrizeTierScreen.PrizesText(message.Rewards);
    }

    public void _Collect()
    {
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.MailCollect);

        Singleton<RewardHandler>.Instance.ActivateRewards(m_message.Rewards, false, false, false, false, "welcome");
        UIController.Instance.HUD.GarageCurrencyDisplay.ActivateRewards(m_message.Rewards);

        m_message.FlagMessageAsRead();
        Profile.PlayerProfile.GameSettings.SaveReadMessage(Profile.GameSettingsTypes.LastWelcomePackGift);
        Profile.PlayerProfile.Save();
        m_message = null;

        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

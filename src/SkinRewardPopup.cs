using MelriLor.Core;
using UnityEngine.UI;

// The skin gift from the inbox: collecting it unlocks the skin and marks it as read for good.
public class SkinRewardPopup : UIPopup
{
    public Text Title;
    public Text Message;
    public UISkinReward SkinReward;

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
        SkinReward.Populate(SkinRewardUtilities.GetSkinReward(message.Rewards[0]));
    }

    public void _Collect()
    {
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.MailCollect);

        Singleton<RewardHandler>.Instance.ActivateRewards(m_message.Rewards, false, false, false, true, "gift");

        m_message.FlagMessageAsRead();
        Profile.PlayerProfile.GameSettings.SaveReadMessage(Profile.GameSettingsTypes.LastRewardSkinPack);
        Profile.PlayerProfile.Save();
        m_message = null;

        SkinReward.UnloadResources();
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

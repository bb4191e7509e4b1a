namespace Profile
{
    // Ids of the offline inbox messages, kept in ProfileGameSettings' read messages.
    public static class GameSettingsTypes
    {
        public const int LastWelcomePackGift = (int)Inbox.GameMessageType.WelcomeReward;
        public const int LastRewardSkinPack = (int)Inbox.GameMessageType.SkinReward;
    }
}

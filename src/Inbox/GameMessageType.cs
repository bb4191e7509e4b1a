namespace Inbox
{
    public enum GameMessageType
    {
        AppAnnouncement,
        CustomerSupport,
        WelcomeReward,
        SkinReward,
        LeaderboardReward,
        Sale,
        MapSeedAnnouncement,
        LeaderboardAnnouncement,
        AdCampaign,
        SkinEvent,
        PermanentSkinUpdates,
        NumMessageTypes,
    }
}

using MelriLor.Core;
using MelriLor.Core.Storage;

namespace Profile
{
    // The player's saved state: each part keeps itself in the KeyValueStorage.
    public static class PlayerProfile
    {
        static PlayerProfile()
        {
            Create();
        }

        public static ProfileNUF NUF { get; private set; }
        public static ProfileGameSettings GameSettings { get; private set; }
        public static ProfileGameStatistics GameStatistics { get; private set; }
        public static ProfileExperience Experience { get; private set; }
        public static ProfilePCubed PCubed { get; private set; }
        public static ProfileCurrency SoftCurrency { get; private set; }
        public static ProfileCurrency HardCurrency { get; private set; }
        public static ProfileCurrency Tokens { get; private set; }
        public static ProfilePowerUpProgress PowerUpProgress { get; private set; }
        public static ProfilePerkProgress PerkProgress { get; private set; }
        public static ProfileGeneral General { get; private set; }
        public static ProfileShip Ship { get; private set; }
        public static ProfileDailyMissionProgress DailyMissionProgress { get; private set; }

        static void Create()
        {
            NUF = new ProfileNUF();
            GameSettings = new ProfileGameSettings();
            GameStatistics = new ProfileGameStatistics();
            Experience = new ProfileExperience();
            PCubed = new ProfilePCubed();
            SoftCurrency = new ProfileCurrency("Player_SoftCurrency");
            HardCurrency = new ProfileCurrency("Player_HardCurrency");
            Tokens = new ProfileCurrency("Player_Tokens");
            PowerUpProgress = new ProfilePowerUpProgress();
            PerkProgress = new ProfilePerkProgress();
            General = new ProfileGeneral();
            Ship = new ProfileShip();
            DailyMissionProgress = new ProfileDailyMissionProgress();
        }

        // Called once at start, after the managers the parts fill (power-ups, perks, ships, daily missions) exist.
        public static void Load()
        {
            Create();

            GameSettings.Load();
            NUF.Load();
            GameStatistics.Load();
            Experience.Load();
            PCubed.Load();
            SoftCurrency.Load();
            HardCurrency.Load();
            Tokens.Load();
            PowerUpProgress.Load();
            // The perks the levels reached unlock are not kept: they are unlocked again from the level.
            for (int level = 1; level <= Experience.CurrentLevel; level++)
                foreach (GameReward reward in LevelUpManager.Instance.GetRewardsFromLevel(level))
                    if (reward.Type == RewardType.Perk)
                        PerkManager.Instance.AwardPerk(reward.DataString, 0);
            PerkProgress.Load();
            General.Load();
            Ship.Load();
            DailyMissionProgress.Load();

            Log.Debug("PlayerProfile: loaded. " + Experience + ", " + SoftCurrency + ", " + HardCurrency + ", " + Tokens);
        }

        public static void Save()
        {
            NUF.Save();
            GameSettings.Save();
            GameStatistics.Save();
            Experience.Save();
            PCubed.Save();
            SoftCurrency.Save();
            HardCurrency.Save();
            Tokens.Save();
            PowerUpProgress.Save();
            PerkProgress.Save();
            General.Save();
            Ship.Save();
            DailyMissionProgress.Save();
            AchievementsManager.Instance.Save();

            KeyValueStorage.Flush();
        }
    }
}

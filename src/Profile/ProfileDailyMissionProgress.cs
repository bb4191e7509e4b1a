using MelriLor.Core.Storage;

namespace Profile
{
    public class ProfileDailyMissionProgress
    {
        private const string DailyMissionsKey = "DailyMissions";

        public void Save()
        {
            KeyValueStorage.SetValue(DailyMissionsKey, DailyMissionManager.Instance.ConvertToJSON());
        }

        public void Load()
        {
            string data = KeyValueStorage.GetValue(DailyMissionsKey, string.Empty).ToString();
            if (!string.IsNullOrEmpty(data))
            {
                DailyMissionManager.Instance.LoadFromJSON(data);
            }
        }
    }
}

/*
 * Prepares the daily-mission panel. It makes sure the mission manager holds a current mission set,
 * has the populator build or refresh the rows, and then sets the header title.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class UIDailyMissionGroup : MonoBehaviour
{
	#region UnityEditor
    public UIDailyMissionPopulator Populator;
    public Text Title;

    public string PrimaryMissionsKey = "ID_DM_PRIMARY_MISSIONS_DAY_FORMAT";
    public string BonusMissionsKey = "ID_DM_BONUS_MISSIONS";

    public string MissionKey = "ID_STEAM_DM_MISSIONS_HEADER";
    public string StageKey = "ID_STEAM_DM_STAGE_FORMAT";

    #endregion

	#region Public Methods
    public void Initialise(bool doHardReset = false)
    {
        DailyMissionManager manager = Singleton<DailyMissionManager>.Instance;

        // A hard reset or an uninitialised manager reloads today's set. Otherwise, if bonus
        // missions are running and every mission is collected, the bonus missions are reset.
        if (!manager.IsInitialised || doHardReset)
        {
            manager.LoadTodaysMissionSet();
        }
        else if (manager.IsDoingBonusMissions && manager.IsAllMissionsCollected)
        {
            manager.ResetBonusMissions();
        }

        Populator.Populate( doHardReset );

        if ( manager.IsDoingBonusMissions == false )
        {
	        string title = string.Empty;

	        if ( FeatureManager.Instance.BonusMissionsEnabled )
	        {
		        // RewardIndex is zero-based, so index 0 is shown as day or stage 1.
		        title = UILocalise.GetLocalizedString(PrimaryMissionsKey, Singleton<DailyMissionManager>.Instance.RewardIndex + 1);
	        }
	        else
	        { 
		        // Without bonus missions, the title is the missions header followed by the stage
		        // in brackets.
		        title = string.Format( "{0} ({1})",
			        							UILocalise.GetLocalizedString( MissionKey ),
			        							UILocalise.GetLocalizedString( StageKey, Singleton<DailyMissionManager>.Instance.RewardIndex + 1 ) ); 
	        }

            if ( Title != null )
            {
                Title.text = title;
            }

        }
        else if( Title != null )
        {
            Title.text = UILocalise.GetLocalizedString(BonusMissionsKey);
        }
    }
	#endregion
}

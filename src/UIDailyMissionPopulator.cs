/*
 * Creates a fixed number of mission rows from a prefab under this object and fills them from the
 * mission manager's current set. Rows are created once and reused on later calls; a hard reset
 * destroys them so they are rebuilt. After creation, the rows' collect buttons are handed to
 * optional sibling components that handle selection and animation triggers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MelriLor.Core;


public class UIDailyMissionPopulator : MonoBehaviour
{
	#region UnityEditor
    public UIDailyMission DailyMissionPrefab;
	#endregion

  	#region Private Members
    private List<UIDailyMission> m_missionEntries;
    #endregion

    #region Public Methods
    public void Populate( bool doHardReset )
    {
        DailyMissionSet missions = Singleton<DailyMissionManager>.Instance.MissionSet;
        List<DailyMission> dailyMissionList = missions.Missions;

        // Setting the list to null after destroying the rows is what makes the next check rebuild
        // them.
        if( doHardReset && m_missionEntries != null )
        {
            foreach (UIDailyMission mission in m_missionEntries)
            {
                Destroy(mission.gameObject);
            }

            m_missionEntries.Clear();
            m_missionEntries = null;
        }

        if (m_missionEntries == null) 
        {
            CreateMissionEntries();
        }

        // Row i shows mission i, so the mission set must hold at least MaxMissions missions.
        for (int i = 0; i < m_missionEntries.Count; i++) 
        {
            PopulateMissionEntry(dailyMissionList[i], m_missionEntries[i]);
        }
        
        ButtonGroupReselector reselector = GetComponent<ButtonGroupReselector>();
        if (reselector != null)
        {
            reselector.ReselectNextMessage();
        }
    }

    private void PopulateMissionEntry(DailyMission mission, UIDailyMission entry)
    {
        // Initialise goes first because SetProgress reads the mission type it stores.
        entry.Initialise(mission);

        entry.SetDescription(mission.GetFormatedDescription());
        entry.SetProgress(mission.ProgressRatio, mission.Progress, mission.ProgressTarget);

        // Complete and uncollected shows the collect button, and complete and collected shows the
        // tick. Anything not complete stays in progress, whatever IsCollected says.
        if (mission.IsComplete && !mission.IsCollected)
        {
            entry.SetCompleteState();
        }
        else if (mission.IsComplete)
        {
            entry.SetCollectedState();
        }
        else
        {
            entry.SetInProgressState();
        }
    }
    #endregion

    #region Private Methods
    private void CreateMissionEntries()
    {
        List<UnityEngine.UI.Selectable> missionSelectables = new List<UnityEngine.UI.Selectable>();

        m_missionEntries = new List<UIDailyMission>(DailyMissionManager.MaxMissions);

        for (int i = 0; i < DailyMissionManager.MaxMissions; i++)
        {
            GameObject entryObj = Instantiate(DailyMissionPrefab.gameObject);
            entryObj.gameObject.SetActive(true);

            // Passing false keeps the prefab's local position, rotation and scale under the new
            // parent. SetAsLastSibling keeps the rows in creation order.
            entryObj.transform.SetParent(gameObject.transform, false);
            entryObj.transform.SetAsLastSibling();

            m_missionEntries.Add(entryObj.GetComponent<UIDailyMission>());
            missionSelectables.Add(m_missionEntries[i].CollectButton);
        }

        PopulatedSelectableAnimationTriggerToggler triggerToggler = GetComponent<PopulatedSelectableAnimationTriggerToggler>();

        if (triggerToggler != null)
        {
            triggerToggler.SetPopulatedSelectables(missionSelectables);
            triggerToggler.Refresh();
        }

        DailyMissionReselector missionSelector = GetComponent<DailyMissionReselector>();
        if (missionSelector != null)
        {
            missionSelector.Missions = m_missionEntries;
        }
    }
    #endregion
}

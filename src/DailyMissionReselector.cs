/*
 * Chooses which mission's collect button receives controller focus after a daily mission is
 * handled. SetLastSelectedChild records the entry's index and replaces it with the nearest other
 * complete mission, searching forward first and then backward. If no other complete mission
 * exists, it stores -1. The selection itself happens two frames later so that layout changes can
 * settle, and the stored index is cleared once it is used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DailyMissionReselector : ButtonGroupReselector
{
    public List<UIDailyMission> Missions = null;

    public void SetLastSelectedChild(UIDailyMission entry)
    {
        // If the entry is not in Missions, m_lastSelectedChild keeps its previous value.
        for(int i = 0; i <  Missions.Count; ++i )
        {
            if(Missions[i] == entry)
            {
                m_lastSelectedChild = i;
                break;
            }
        }
        var calculatedNextIndex = CalculateNextIndex(m_lastSelectedChild);

        if(m_lastSelectedChild == calculatedNextIndex) // Next available option not found
        {
            m_lastSelectedChild = -1; // Return to main menu button
        }
        else
        {
            m_lastSelectedChild = calculatedNextIndex;
        }
    }

    protected override IEnumerator SelectNextButtonAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame(); // Wait an extra frame for more dynamic animations (sizing changes)
        SelectNextButton();
    }

    protected override void SelectNextButton()
    {
        if(m_lastSelectedChild != -1)
        {
            var eventSystem = EventSystem.current;
            if (eventSystem != null)
            {
                // Clearing the selection first makes the next call take effect even when that
                // button is already the current selection.
                eventSystem.SetSelectedGameObject(null);
                eventSystem.SetSelectedGameObject(Missions[m_lastSelectedChild].CollectButton.gameObject);
            }
            // Resetting to -1 means a later call selects nothing until SetLastSelectedChild runs
            // again.
            m_lastSelectedChild = -1;
        }
		
    }

    private int CalculateNextIndex(int lastSelectedIndex)
    {
        // With five missions and index 2, indices 3 and 4 are checked first, then 1 and 0. If only
        // 0 is complete, the result is 0. If none is, 2 is returned and the caller turns that into
        // -1.
        for (int j = lastSelectedIndex; j < Missions.Count; ++j)
        {
            if (j == lastSelectedIndex)
                continue;
            if (Missions[j].MissionState == UIDailyMission.State.Complete)
            {
                return j;
            }
        }

        for (int j = lastSelectedIndex; j >= 0; --j)
        {
            if (j == lastSelectedIndex)
                continue;
            if (Missions[j].MissionState == UIDailyMission.State.Complete)
            {
                return j;
            }
        }

        return lastSelectedIndex;
    }
}

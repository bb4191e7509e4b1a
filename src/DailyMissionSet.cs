/*
 * Holds a named set of daily missions, starting with three default missions, and resets them or
 * gives each a difficulty by its position.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;

[System.Serializable]
public class DailyMissionSet
{
    public string Name;
    public List<DailyMission> Missions;

    public DailyMissionSet()
    {
        Name = "[New mission set]";
        Missions = new List<DailyMission>(DailyMissionManager.MaxMissions)
        {
            new DailyMission(),
            new DailyMission(),
            new DailyMission()
        };
    }

    public void Reset()
    {
        foreach (DailyMission mission in Missions)
        {
            mission.Reset();
        }
    }

    public void InitialiseDifficulties()
    {
        // Mission i gets the difficulty whose enum value is i, so Missions must hold at least
        // MaxMissions entries.
        for (int i = 0; i < DailyMissionManager.MaxMissions; ++i)
        {
            Missions[i].Difficulty = (DailyMissionDifficulty)i;
        }
    }
}

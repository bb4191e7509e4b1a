using System;

[Serializable]
public class DailyMissionLocalisedString
{
    public DailyMissionType MissionType;
    public string LocalisationStringID;
}

/*
 * Maps each DailyMissionType to a localisation string ID, filled in through the inspector list,
 * and returns the localised description format for a type. The lookup dictionary is built lazily
 * on the first request. An editor context-menu action adds a blank entry for each enum value that
 * has no entry yet, so the list can be kept in step with the enum.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class DailyMissionLocaliser : MonoBehaviour
{
    [SerializeField]
    private List<DailyMissionLocalisedString> m_stringIdentifiers;

    public Dictionary<DailyMissionType, string> StringIDs;
    private bool m_initialised = false;

    private void Initialise()
    {
        // Rebuilding would throw, because Dictionary.Add rejects keys that are already present.
        if (m_initialised)
        {
            return;
        }

        StringIDs = new Dictionary<DailyMissionType, string>();

     
        foreach (var missionString in m_stringIdentifiers)
        {
            // A duplicate MissionType in the list throws here, so m_initialised stays false and
            // the next call tries the build again.
            StringIDs.Add(missionString.MissionType, missionString.LocalisationStringID);

        }
        m_initialised = true;
    }

    public string GetLocalisedDescriptionFormat(DailyMissionType type)
    {
        if (!m_initialised)
        {
            Initialise();
        }

        if (StringIDs.ContainsKey(type))
        {
            return UILocalise.GetLocalizedString(StringIDs[type]);
        }

        else
        {
            // Returns an empty format when the type is missing, so callers still get a string
            // after the error is logged.
            Debug.LogError("Could not find DailyMissionType of: " + type +
                "in the DailyMissionLocaliser");
            return string.Empty;
        }
    }

    //populate new enums with blank strings.
    [ContextMenu("Populate new Enums")]
    private void PopulateNewEnums()
    {
        if (m_stringIdentifiers == null)
            return;

        // Entries that already exist keep their IDs. New entries get an empty ID, which must be
        // filled in by hand.
        var missionTypes = ((DailyMissionType[])Enum.GetValues(typeof(DailyMissionType)));

        for(int i = 0; i < missionTypes.Length; i++)
        {
            bool exists = false;
            for(int j = 0; j < m_stringIdentifiers.Count; j++)
            {
                if(m_stringIdentifiers[j].MissionType == missionTypes[i])
                {
                    exists = true;
                    break;
                }
            }

            if(!exists)
            {
                var localisedString = new DailyMissionLocalisedString();
                localisedString.MissionType = missionTypes[i];
                localisedString.LocalisationStringID = string.Empty;
                m_stringIdentifiers.Add(localisedString);
            }
        }
    }
}

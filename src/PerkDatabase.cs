/*
 * Asset-backed registry of every perk asset, loaded lazily from Resources. It finds perks by short
 * name or by perk type and converts owned quantities to and from a JSON object keyed by short
 * name. Perk quantities and unlock flags live on these shared assets, so changes made through the
 * database are seen by any code holding the same PerkData.
 */
using System.Collections.Generic;
using UnityEngine;

public class PerkDatabase : ScriptableObject
{
    /// <summary>
    /// Upper bound for every quantity loaded from JSON or awarded, so counts stay within 0 to 999.
    /// </summary>
    public const int MaxPerkQuantityAllowed = 999;

    static PerkDatabase s_instance;
#region Singleton
    public static PerkDatabase Instance
    { 
        get
        {
            // Loaded on first access; if the load gives null, the next access tries again.
            if (s_instance == null)
            {
                s_instance = LoadOrCreateInstance();
            }
            return s_instance;
        }
    }

    static PerkDatabase LoadOrCreateInstance()
    {
        // The path joins "PerkData/" with the type name, giving "PerkData/PerkDatabase".
        var path = PerkData.ResourceDataPath + typeof(PerkDatabase).ToString();
        var resource = Resources.Load(path) as PerkDatabase;
        if (resource != null)
        {
            return resource;
        }

        return resource;
    }
#endregion

    [SerializeField] List<PerkData> m_perks;

	public List<PerkData> Perks
    {
		get
		{
			return m_perks;
		}
		set
		{
			m_perks = value;
		}
    }

    public void ForceLoad()
    {
    }

    /// <summary>
    /// Looks the perk up by the type PerkTypes.Convert returns for the name, not by short name.
    /// </summary>
    public bool PerkExists(string name)
    {
        return GetPerkByEnum(PerkTypes.Convert(name)) != null;
    }

    /// <summary>
    /// Linear search with a case-sensitive comparison where the first match wins. A null or empty
    /// name returns null without searching.
    /// </summary>
    public PerkData GetPerkByShortName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

		foreach (var perk in Perks)
        {
			if (string.Compare(perk.ShortName, name) == 0)
            {
				return perk;
            }
        }
		return null;
    }

    public PerkData GetPerkByEnum(PerkType perkType)
    {
        // NumTypes is treated as "no perk" and rejected before the search.
        if (perkType == PerkType.NumTypes)
            return null;

        foreach (var perk in Perks)
        {
            if (perk.Type == perkType)
            {
                return perk;
            }
        }

        return null;
    }

	public void Reset()
	{
		foreach (var perk in Perks)
        {
            perk.Reset();
        }
	}

    #region Perk Serialisation
    public void LoadFromPrivateUserState(object state)
    {
        if (state == null)
        {
            MelriLor.Core.Log.Warning("Cannot update Perks from Private User State!");
        }

        string json = state as string;
        UpdatePerkInventoryFromJSON(json);
    }

    public void UpdatePerkInventoryFromJSON(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            MelriLor.Core.Log.Warning("Trying to update perk inventory with invalid data!");
            return;
        }

        var deserialised = MelriLor.Core.JSON.Deserialise(json);
        if (deserialised != null)
        {
            var data = deserialised as Dictionary<string, object>;
            foreach (var perk in Perks)
            {
                // Only perks named in the data are updated. A perk absent from the JSON keeps its
                // current in-memory quantity rather than dropping to zero.
                if (data.ContainsKey(perk.ShortName))
                {
                    int quantity = 0;
                    // Quantity defaults to 0. On success it is clamped to 0..999, so 1500 becomes
                    // 999 and -3 becomes 0.
                    bool success = MelriLor.PCubed.Helpers.TryGetNumericValue<int>(data, perk.ShortName, quantity, out quantity);
                    if (success)
                        perk.Quantity = Mathf.Clamp(quantity, 0, MaxPerkQuantityAllowed);
                }
            }
        }
        else
        {
            MelriLor.Core.Log.Error("Unable to deserialise powerup progress JSON! data:" + json);
        }
    }

    public string ConvertPerkInventoryToJSON()
    {
        var data = new Dictionary<string, object>();

        foreach (var perk in Perks)
        {
            // Only positive quantities are written, so a perk with 0 is left out of the JSON.
            // Loading that JSON back leaves its in-memory quantity unchanged.
            if (perk != null && perk.Quantity > 0)
            {
                data.Add(perk.ShortName, perk.Quantity);
            }
        }

        return MelriLor.Core.JSON.Serialise(data);
    }
    #endregion
}

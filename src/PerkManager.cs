/*
 * Scene singleton that owns the five perk slots and links them to the perk database. It restores
 * slot contents and unlock flags from storage or JSON, awards perks and slots, and applies or
 * removes the equipped perks' effects on the ship around a run. It also works out whether the
 * equipped perks can be paid for. Outside the list itself, slots are addressed by 1-based numbers.
 * Equipping always goes through PerkSlot.SetPerk, which ignores locked slots.
 */
using MelriLor.Core.Storage;
using System.Collections.Generic;
using UnityEngine;

public class PerkManager : MelriLor.Core.Singleton<PerkManager>
{
    public const int MaxPerkSlots = 5;
    /// <summary>
    /// Filled in the inspector and expected to hold MaxPerkSlots entries; list index i is slot
    /// number i + 1.
    /// </summary>
    public List<PerkSlot> PerkSlots;


    public void Awake()
    {
        // Reading Instance loads the database asset here; the ForceLoad call itself has an empty
        // body.
        PerkDatabase.Instance.ForceLoad();

        if (PerkSlots == null || PerkSlots.Count != MaxPerkSlots)
        {
            Debug.LogError("PerkSlots is null or invalid size.");
        }

        // Each slot gets its 1-based number, and its starting unlock state is taken from its
        // unlock cost.
        for (int i=0; i<MaxPerkSlots; ++i)
        {
            if (PerkSlots[i] == null)
            {
                Debug.LogError("PerkSlots null at: " + i);
            }

            PerkSlots[i].Initialise(i + 1);
        }
    }

    public void LoadFromStoredPerkSlots (ListValue storedPerkSlots)
    {
        LoadStoredPerksIntoSlots(storedPerkSlots);
    }

    /// <summary>
    /// Restores by filling the first free unlocked slots in order instead of keeping stored
    /// positions. Unknown names and perks already equipped are skipped, and entries left over once
    /// no free slot remains have no effect.
    /// </summary>
    void LoadStoredPerksIntoEmptySlots (ListValue storedPerkSlots)
    {
        foreach (MelriLor.Core.Storage.Value value in storedPerkSlots)
        {
            string shortName = value.ToString();
            PerkData perkData = PerkDatabase.Instance.GetPerkByShortName(shortName);
            if (perkData == null)
                continue;
            if (!IsPerkEquipped(perkData.ShortName))
            {
                var firstEmpty = GetFirstEmptySlot();
                if (firstEmpty != null)
                {
                    firstEmpty.SetPerk(perkData);
                }
            }
        }
    }

    void LoadStoredPerksIntoSlots (ListValue storedPerkSlots)
    {
        // Stored entry i goes into list index i, so positions are kept. An unknown short name
        // leaves that slot unchanged, a perk already equipped elsewhere is not placed twice, and
        // SetPerk ignores locked slots.
        for (int i = 0; i < storedPerkSlots.Count; ++i)
        {
            MelriLor.Core.Storage.Value value = storedPerkSlots[i];
            string shortName = value.ToString();
            PerkData perkData = PerkDatabase.Instance.GetPerkByShortName(shortName);
            if (perkData == null)
                continue;
            if (!IsPerkEquipped(perkData.ShortName))
            {
                PerkSlots[i].SetPerk(perkData);
            }
        }
    }

    public void LoadPerkSlotUnlocks (ListValue perkSlots)
    {
        for (int i = 0; i < perkSlots.Count; ++i)
        {
            // Each stored value is cast directly to bool and applied to the slot at the same
            // position.
            PerkSlots[i].Unlocked = (bool)perkSlots[i];
        }
    }

    public void AwardPerk (string name, int quantity)
    {
        if (string.IsNullOrEmpty(name))
        {
            MelriLor.Core.Log.Warning("Cannot unlock perk with invalid id!");
            return;
        }

        // Tries the name as a short name first, then as a perk type name through
        // PerkTypes.Convert.
        var perk = PerkDatabase.Instance.GetPerkByShortName(name);
        if (perk == null)
        {
            perk = PerkDatabase.Instance.GetPerkByEnum(PerkTypes.Convert(name));
        }

        if (perk != null)
        {
            // A quantity of 0 means unlock only. Any other amount changes the owned count without
            // touching the unlock flag, clamped to 0..999: 998 + 5 gives 999, and 2 + (-5) gives
            // 0.
            if (quantity == 0)
            {
                perk.IsUnlocked = true;
            }
            else
            {
                perk.Quantity = Mathf.Clamp(perk.Quantity + quantity, 0, PerkDatabase.MaxPerkQuantityAllowed);
            }
        }
        else
        {
            MelriLor.Core.Log.Warning("Could not find PerkData using name:" + name);
        }
    }

    /// <summary>
    /// Unlike the string overload, this one always unlocks the perk and also adds the quantity, so
    /// passing 0 just unlocks it.
    /// </summary>
    public void AwardPerk(PerkType type, int quantity)
    {
        var perk = PerkDatabase.Instance.GetPerkByEnum(type);
        if (perk != null)
        {
            perk.IsUnlocked = true;
            perk.Quantity = Mathf.Clamp(perk.Quantity + quantity, 0, PerkDatabase.MaxPerkQuantityAllowed);
        }
        else
        {
            MelriLor.Core.Log.Warning("Could not find PerkData using name:" + type);
        }
    }

    /// <summary>
    /// Awards the passed in perk rewards. Assumes they are all of perk reward type.
    /// </summary>
    public void AwardPerks(IList<GameReward> perkRewards)
    {
        if (perkRewards == null)
        {
            MelriLor.Core.Log.Warning("Cannot unlock perks with invalid data!");
            return;
        }

        // Rewards of other types are skipped. For a perk reward, DataString names the perk and
        // DataInt is the amount, where 0 means unlock only.
        foreach (var r in perkRewards)
        {
            if (r.Type == RewardType.Perk)
            {
                AwardPerk(r.DataString, r.DataInt);
            }
        }
    }

    /// <summary>
    /// Slot numbers are 1-based.
    /// </summary>
    public void AwardPerkSlot(int slotNumber)
    {
        // Accepts 0 to 5, where 0 means "the first locked slot". For example, with slots 1 and 2
        // unlocked, 0 picks slot 3.
        if (slotNumber < 0 || slotNumber > MaxPerkSlots)
        {
            MelriLor.Core.Log.Warning("Trying to unlock invalid perkslot! number:" + slotNumber);
            return;
        }

        PerkSlot slot = null;

        if (slotNumber == 0)
        {
            slot = GetFirstLockedSlot();
        }
        else if (IsValidPerkSlot(slotNumber))
        {
            slot = GetPerkSlot(slotNumber);
        }

        if (slot != null)
        {
            // An already unlocked slot only produces a warning and is left unchanged.
            if (slot.Unlocked)
            {
                MelriLor.Core.Log.Warning("Trying to unlock a perkslot we already consider to be unlocked! Is that OK???");
                return;
            }
            slot.Unlocked = true;
        }
        else
        {
            MelriLor.Core.Log.Warning("Trying to unlock invalid perkslot! number:" + slotNumber);
        }
    }

	public void ConsumeFreePerk (int slotNumber)
	{
		// Expects the 1-based number of a slot holding a perk, and lowers that perk's owned
		// quantity by one.
		PerkSlot perkSlot = GetPerkSlot (slotNumber);
		perkSlot.Perk.Quantity--;
	}

    public bool IsPerkSlotUnlocked(int slotNumber)
    {
        return IsValidPerkSlot(slotNumber) ? PerkSlots[slotNumber - 1].Unlocked : false;
    }

    public bool IsValidPerkSlot(int slotNumber)
    {
        // Valid slot numbers run from 1 to 5 inclusive.
        return !(slotNumber <= 0 || slotNumber > MaxPerkSlots);
    }

    public bool IsPerkEquipped(string name)
    {
        if (string.IsNullOrEmpty(name))
            return false;

        bool retVal = false;

        // Case-sensitive match on the short name in any non-empty slot, whether or not that slot
        // is unlocked.
        foreach (var slot in PerkSlots)
        {
            if (!slot.IsEmpty && string.Compare(slot.Perk.ShortName, name) == 0)
            {
                retVal = true;
                break;
            }
        }

        return retVal;
    }

    public bool IsPerkEquipped(PerkType perk)
    {
        var perkData = PerkDatabase.Instance.GetPerkByEnum(perk);
        // Uses Unity's implicit bool conversion on the asset, so a missing perk counts as not
        // equipped.
        if (perkData)
            return IsPerkEquipped(perkData.ShortName);
        else
            return false;
    }

    public PerkSlot GetPerkSlot(int index)
    {
        if (!IsValidPerkSlot(index))
        {
            return null;
        }

        // Converts the 1-based slot number to a list index.
        return PerkSlots[index - 1];
    }

    public PerkSlot GetPerkSlot(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        PerkSlot theSlot = null;

        // The scan continues after a match, so if one perk sat in several slots the last of them
        // would be returned.
        foreach (var slot in PerkSlots)
        {
            if (slot.IsEmpty)
                continue;

            if (string.Compare(slot.Perk.ShortName, name) == 0)
            {
                theSlot = slot;
            }
        }

        return theSlot;
    }


    public PerkSlot GetFirstEmptySlot()
    {
        PerkSlot theSlot = null;

        foreach (var slot in PerkSlots)
        {
			// Only unlocked empty slots qualify, because SetPerk ignores locked slots.
			if (slot.IsEmpty && slot.Unlocked)
            {
                theSlot = slot;
                break;
            }
        }

        return theSlot;
    }

    public PerkSlot GetFirstLockedSlot()
    {
        PerkSlot theSlot = null;

        foreach (var slot in PerkSlots)
        {
            if (!slot.Unlocked)
            {
                theSlot = slot;
                break;
            }
        }

        return theSlot;
    }

    public void ApplyPerkEffects()
    {
        // Bitmask with one bit per equipped perk type; for example, types with values 0 and 3 give
        // 1 | 8 = 9.
        int perkSet = 0;
        foreach (var slot in PerkSlots)
        {
            if (slot != null && !slot.IsEmpty)
            {
                // Effects are applied to the global ship instance in slot order.
                slot.Perk.AddToShip(Ship.Instance);
                perkSet |= 1 << (int)slot.Perk.Type;
            }
        }
        // The same mask goes both to the player's lifetime statistics and to the current run's
        // tracker.
        Profile.PlayerProfile.GameStatistics.PerkSetUsed(perkSet);
        Game.Instance.RunStatTracker.PerkSetUsed = perkSet;
    }

    /// <summary>
    /// Mirrors ApplyPerkEffects slot by slot. Perks that add to shared totals, such as the coin
    /// bonus, expect exactly one removal per apply.
    /// </summary>
    public void RemovePerkEffects()
    {
        foreach (var slot in PerkSlots)
        {
            if (slot != null && !slot.IsEmpty)
            {
                slot.Perk.RemoveFromShip(Ship.Instance);
            }
        }
    }

    public void Reset()
    {
        // Perk ownership in the database is cleared first, then every slot is emptied and returned
        // to its default unlock state.
        PerkDatabase.Instance.Reset();
        foreach (var slot in PerkSlots)
		{
			if (slot != null)
			{
				slot.Reset();
			}
		}
    }

    #region Perk Slot Serialisation
    /// <summary>
    /// Output shape is {"slot_1": {"u": true, "p": "shortName"}, ...}, with "p" left out for an
    /// empty slot. Keys use the numbers set in Awake.
    /// </summary>
    public string ConvertPerkSlotsToJSON()
    {
        var data = new Dictionary<string, object>();

        foreach (var slot in PerkSlots)
        {
            if (slot != null)
            {
                var slotKey = "slot_" + slot.Number;
                var slotData = new Dictionary<string, object>();

                slotData.Add("u",slot.Unlocked);
                if (!slot.IsEmpty)
                {
                    slotData.Add("p",slot.Perk.ShortName);
                }

                data.Add(slotKey,slotData);
            }
        }

        return MelriLor.Core.JSON.Serialise(data);
    }

    public void LoadFromPrivateUserState(object state)
    {
        if (state == null)
        {
            MelriLor.Core.Log.Warning("Cannot update Perk Slots from Private User State!");
        }

        string json = state as string;
        UpdatePerkSlotsFromJSON(json);
    }

    public bool CanAffordPerkSlotsFromProfile()
	{	
		// Adds up the premium cost of every equipped perk the player owns none of, unless a ship
		// modifier grants that perk type for free, then checks the total against soft currency.
		// Example: two such perks costing 50 and 30, where the second is free, give a total of 50.
		int totalPurchaseCost = 0;
        List<SkinShipModifierFreePerk> perkMods = ShipManager.Instance.ModManager.GetPerkModifiers();
		for (int i=0;i<PerkSlots.Count;i++)
		{
            bool bIsFreePerkSlot = false;
            if (PerkSlots[i].Perk != null)
            {
                for (int j = 0; j < perkMods.Count; j++)
                {
                    PerkData perkData = PerkDatabase.Instance.GetPerkByEnum(perkMods[j].PerkType);
                    // A slot counts as free as soon as any modifier's perk type matches the
                    // equipped perk's type.
                    bIsFreePerkSlot = (perkData != null) && (perkData.Type == PerkSlots[i].Perk.Type);
                    if (bIsFreePerkSlot)
                        break;
                }
            }

            if (PerkSlots[i] != null && PerkSlots[i].Perk != null)
            {
                if (PerkSlots[i].Perk.Quantity == 0 && !bIsFreePerkSlot)
                    totalPurchaseCost += PerkSlots[i].Perk.PremiumCost;
            }
		}
		return PurchaseManager.Instance.CanAffordItem(totalPurchaseCost, PurchaseManager.Currency.Soft);
	}

    public void RemovePerksFromAllSlots()
    {
        for (int i=0;i<PerkSlots.Count;i++)
        {
            PerkSlots[i].Empty();
        }
    }

    public void RemoveFreeModPerksFromAllSlots()
    {
        List<SkinShipModifierFreePerk> perkMods = ShipManager.Instance.ModManager.GetPerkModifiers();
        for (int i = 0; i < PerkSlots.Count; i++)
        {
            if (PerkSlots[i] != null && PerkSlots[i].Perk != null)
            {
                // Empties every slot whose perk the player owns none of, or has not unlocked.
                if (PerkSlots[i].Perk.Quantity == 0 || !PerkSlots[i].Perk.IsUnlocked)
                    PerkSlots[i].Empty();
            }
        }        
    }

    public void UpdatePerkSlotsFromJSON(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            MelriLor.Core.Log.Warning("Trying to update perk slots with invalid json data!");
            return;
        }

        var deserialised = MelriLor.Core.JSON.Deserialise(json);
        if (deserialised != null)
        {
            var data = deserialised as Dictionary<string, object>;
            // Only the "u" unlock flag is read back here; slot contents come in through
            // LoadFromStoredPerkSlots.
            foreach (var slot in PerkSlots)
            {
                if (slot != null)
                {
					// Slots are matched by number, so a missing key or a missing "u" entry leaves
					// that slot unchanged.
					var slotKey = "slot_" + slot.Number;
                    if (data.ContainsKey(slotKey))
                    {
                        var slotData = data[slotKey] as Dictionary<string, object>;
						if (slotData != null && slotData.ContainsKey("u"))
                        {
                            slot.Unlocked = (bool)slotData["u"];
                        }
                    }
                }
            }
        }
    }
    #endregion
}

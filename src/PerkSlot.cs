/*
 * Serializable slot that holds at most one perk, a 1-based number and an unlock flag. Its default
 * unlock state depends on whether its unlock cost is zero, and a perk can be placed in it only
 * while it is unlocked.
 */
using System;
using UnityEngine;

[Serializable]
public class PerkSlot
{
    public int Number { get; private set; }
    public bool Unlocked { get; set; }

    public PowerUpData.PowerUpUpgradeCost UnlockCost;

    PerkData m_perk;
    public PerkData Perk { get { return m_perk; } }

    public bool IsEmpty
    {
        get { return m_perk == null; }
    }

    public void Initialise(int number)
    {
        Number = number;
        // A zero cost starts the slot unlocked; any other cost keeps it locked until something
        // sets Unlocked.
        Unlocked = UnlockCost.CostAmount == 0;
    }

    public void SetPerk(PerkData perk)
    {
		// Assigning to a locked slot is silently ignored and the previous perk stays in place.
		if (Unlocked)
		{
	        m_perk = perk;
		}
    }

    public void Empty()
    {
        m_perk = null;
    }

    public void Reset()
    {
        Empty();
        Unlocked = UnlockCost.CostAmount == 0;
    }

    public override string ToString()
    {
        return string.Format("Slot: Num:{0}, Unlocked:{1}", Number, Unlocked);
    }
}

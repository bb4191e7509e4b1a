using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;

// The last pre-run screen: perks are equipped into the slots, then the run starts.
public class PerksScreen : UIScreen
{
    [SerializeField]
    private UIPerkItemPopulator m_itemPopulator;
    [SerializeField]
    private UIPerkSlotPopulator m_slotPopulator;

    private bool m_populated;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    protected override void OnEnable()
    {
        if (!m_populated)
        {
            m_itemPopulator.PopulateItems();
            m_slotPopulator.PopulateSlots();
            m_populated = true;
        }

        Refresh();

        base.OnEnable();
    }

    public void Refresh()
    {
        m_itemPopulator.Refresh();
        m_slotPopulator.Refresh();

        foreach (UIPerkSlot slot in m_slotPopulator.PerkSlots)
        {
            if (!slot.Slot.IsEmpty)
            {
                slot.PerkItem = m_itemPopulator.GetPerkItemWithPerkData(slot.Slot.Perk);
            }
        }
    }

    // A perk in the list: equipped into the first free slot, or taken out if already equipped.
    public void OnPerkItemPressed(UIPerkItem item)
    {
        PerkManager perks = Singleton<PerkManager>.Instance;
        PerkSlot equipped = perks.GetPerkSlot(item.Data.ShortName);

        if (equipped != null)
        {
            equipped.Empty();
        }
        else if (item.Data.IsUnlocked)
        {
            PerkSlot slot = perks.GetFirstEmptySlot();
            if (slot == null)
            {
                Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.CantAfford);
                return;
            }
            slot.SetPerk(item.Data);
        }

        Refresh();
    }

    // A slot: its perk is taken out, or a locked slot is bought.
    public void OnPerkSlotPressed(UIPerkSlot uiSlot)
    {
        PerkSlot slot = uiSlot.Slot;

        if (slot.Unlocked)
        {
            slot.Empty();
            Refresh();
            return;
        }

        PurchaseManager.Instance.PurchaseItem(slot.UnlockCost.CostAmount, ToCurrency(slot.UnlockCost.Type), result =>
        {
            if (result == PurchaseManager.Result.Complete || result == PurchaseManager.Result.CompleteConversion)
            {
                slot.Unlocked = true;
                Profile.PlayerProfile.Save();
                Refresh();
            }
        });
    }

    public void _TransitionBack()
    {
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterSkins();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.SkinsScreen);
    }

    // Pays for the equipped perks the player holds none of (coins), uses up the held ones, and starts the run.
    public void _StartRun()
    {
        PurchaseManager.Instance.PurchaseItem(GetEquippedPerksCost(), PurchaseManager.Currency.Soft, OnPerksPaid);
    }

    private void OnPerksPaid(PurchaseManager.Result result)
    {
        if (result != PurchaseManager.Result.Complete && result != PurchaseManager.Result.CompleteConversion)
        {
            return;
        }

        PerkManager perks = Singleton<PerkManager>.Instance;
        List<SkinShipModifierFreePerk> freePerks = Singleton<ShipManager>.Instance.ModManager.GetPerkModifiers();
        foreach (PerkSlot slot in perks.PerkSlots)
        {
            if (!slot.IsEmpty && slot.Perk.Quantity > 0 && !IsFreePerk(slot.Perk, freePerks))
            {
                perks.ConsumeFreePerk(slot.Number);
            }
        }
        Profile.PlayerProfile.Save();

        // The hangar plays the launch; when it ends the UI flow goes on to the run.
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.StartRun();
    }

    private int GetEquippedPerksCost()
    {
        int cost = 0;
        List<SkinShipModifierFreePerk> freePerks = Singleton<ShipManager>.Instance.ModManager.GetPerkModifiers();
        foreach (PerkSlot slot in Singleton<PerkManager>.Instance.PerkSlots)
        {
            if (!slot.IsEmpty && slot.Perk.Quantity == 0 && !IsFreePerk(slot.Perk, freePerks))
            {
                cost += slot.Perk.PremiumCost;
            }
        }
        return cost;
    }

    private static bool IsFreePerk(PerkData perk, List<SkinShipModifierFreePerk> freePerks)
    {
        return freePerks.Exists(free => free.PerkType == perk.Type);
    }

    private static PurchaseManager.Currency ToCurrency(CostType type)
    {
        switch (type)
        {
            case CostType.Premium:
                return PurchaseManager.Currency.Hard;
            case CostType.Token:
                return PurchaseManager.Currency.Token;
            default:
                return PurchaseManager.Currency.Soft;
        }
    }
}

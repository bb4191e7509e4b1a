/*
 * Builds a scrolling list of ship skins out of a pool of reused UISkinItem objects. Populate sorts
 * a ship's skins into special, unlocked, mission and tournament groups. It then fills pooled items
 * in that order, placing each group after its divider by moving objects to the end of the sibling
 * order, and hides leftover items. Dividers are created once and kept in fields, and the item pool
 * only grows. After filling, it equips the skin ShipManager reports as equipped, then selects a
 * skin queued with SetNextToSelect or previews the event skin once; Refresh later updates states
 * and scroll position without rebuilding.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class UISkinPopulator : MonoBehaviour
{
    public UISkinItem SkinTemplate;
    public GameObject DividerTemplate;
    public RectTransform Padding;
    public RectTransform EndText;

    /// <summary>
    /// Pool reused across Populate calls; it only grows, and items past the used count are
    /// deactivated rather than destroyed.
    /// </summary>
    public List<UISkinItem> UISkinItems = new List<UISkinItem>();

    /// <summary>
    /// Created on the first Populate and reused afterwards; until then they are null, which
    /// UpdateText skips.
    /// </summary>
    private GameObject m_specialDivider = null;
    private GameObject m_unlockedDivider = null;
    private GameObject m_tournamentDivider = null;
    private GameObject m_missionDivider = null;

    private const string SkinsSpecialKey = "ID_SKINS_SPECIAL_KITS";
    private const string SkinsYourKey = "ID_SKINS_YOUR_KITS";
    private const string SkinsTournamentKey = "ID_SKINS_TOURNAMENT_KITS";
    private const string SkinsMissionKey = "ID_SKINS_MISSION_KITS";
    /// <summary>
    /// One-shot request read by EquipPreviewSkin: compared with each item's Skin.Data and cleared
    /// once a match is found, but left set when nothing matches.
    /// </summary>
    private SkinData m_nextToSelect;

    /// <summary>
    /// Cleared after the event skin is previewed; nothing here sets it back, so the automatic event
    /// preview happens at most once per component.
    /// </summary>
    private bool m_previewEventSkin = true;

    public void SetNextToSelect(SkinData data)
    {
        // Null is ignored, so passing null cannot cancel a pending request.
        if (data != null)
        {
            m_nextToSelect = data;
        }
    }

    /// <summary>
    /// Reapplies localized text to every divider that exists, since CreateDivider sets it only at
    /// creation.
    /// </summary>
    public void RefreshDividers()
    {
        UpdateText(m_specialDivider, SkinsSpecialKey);
        UpdateText(m_unlockedDivider, SkinsYourKey);
        UpdateText(m_tournamentDivider, SkinsTournamentKey);
        UpdateText(m_missionDivider, SkinsMissionKey);
    }

    public void UpdateText(GameObject divider, string key)
    {
        if (divider != null)
        {
            Text dividerText = divider.GetComponentInChildren<Text>();

            if (dividerText != null)
            {
                dividerText.SetText(UILocalise.GetLocalizedString(key));

            }
        }
    }

    /// <summary>
    /// Items are matched to the arguments by Skin, not by item reference. If an argument matches no
    /// item its index stays 0, so the scroll snaps to the first item.
    /// </summary>
    public void Refresh(UISkinItem equippedItem, UISkinItem previewingItem)
    {
        int equippedItemIndex = 0;
        int previewingItemIndex = 0;

        for(int i = 0; i < UISkinItems.Count; i++)
        {
            // Tested first, so an item that is both equipped and previewed is treated as equipped
            // and takes no Refresh call.
            if (equippedItem != null && equippedItem.Skin == UISkinItems[i].Skin)
            {
                equippedItemIndex = i;
                UISkinItems[i].SetState(UISkinItem.State.Equipped);
                continue;
            }
            else if (previewingItem != null && previewingItem.Skin == UISkinItems[i].Skin)
            {
                previewingItemIndex = i;
                UISkinItems[i].Refresh();
                continue;
            }
            else
            {
                UISkinItems[i].Refresh();
            }
        }

        // The previewed position wins over the equipped one.
        if (previewingItem != null)
        {
            SetScrollBarPosition(previewingItemIndex);
        }
        else if (equippedItem != null)
        {
            SetScrollBarPosition(equippedItemIndex);
        }

        RefreshDividers();
    }

    public void Populate(ShipModel ship, UISkinSelector skinSelector)
    {
        // Releases resources held by the previous contents before the items are refilled.
        UnloadResources();

        // Guarantees one pooled item per ship skin; the groups come from those skins, and the
        // event skin is removed from mission and tournament so it is not listed twice.
        ExpandSkinsList(ship.Skins.Count);

        // With no active event this is null, so the special group holds only Special-pool skins.
        Skin specialSkin = SkinEventManager.Instance.IsSkinEventActive ? SkinEventManager.Instance.SpecialSkin : null;

        List<Skin> skins, unlockedSkins, missionSkins, tournamentSkins, specialSkins;

        CreateSkinLists(ship, out skins, out unlockedSkins, out missionSkins, out tournamentSkins, out specialSkins, specialSkin);

        UISkinItem selectedSkin = null;
        int equippedSkinIndex = 0;
        int eventSkinIndex = -1;

        // Index within specialSkins. Specials fill pooled items from index 0, so the same number
        // addresses the matching UISkinItem; e.g. event skin third in specials gives 2 and
        // UISkinItems[2].
        for (int i = 0; i < specialSkins.Count; i++)
        {
            if (specialSkins[i] == specialSkin)
            {
                eventSkinIndex = i;
            }
        }

        bool hasSpecials = specialSkins.Count > 0;

        InitialiseDividers(hasSpecials);

        List<UISkinItem> skinItems = new List<UISkinItem>();

        // Returns the index of the last filled item, not a count; -1 if none.
        int numUsedUISkins = PopulateContent(skinSelector, unlockedSkins, missionSkins, tournamentSkins, specialSkins, ref selectedSkin, ref equippedSkinIndex, skinItems);

        EquipPreviewSkin(skinSelector, skinItems, specialSkins, eventSkinIndex, selectedSkin);

        // Moved after all items so the padding and end text stay at the bottom.
        Padding.SetAsLastSibling();
        EndText.SetAsLastSibling();

        // +1 turns the last index into a count: five filled items return 4, so items from index 5
        // on are hidden.
        DisableUnusedUISkinItems(numUsedUISkins + 1);

        // Buttons are collected in display order for the toggler component, which is optional.
        var selectedSkins = new List<Selectable>(skinItems.Count);
        for (int i = 0; i < skinItems.Count; ++i)
        {
            selectedSkins.Add(skinItems[i].SelectButton);
        }

        var animationTriggers = GetComponent(typeof(PopulatedSelectableAnimationTriggerToggler)) as PopulatedSelectableAnimationTriggerToggler;

        if (animationTriggers != null)
        {
            animationTriggers.SetPopulatedSelectables(selectedSkins);
            animationTriggers.Refresh();
        }
    }

    private int PopulateContent(UISkinSelector skinSelector, List<Skin> unlockedSkins, List<Skin> missionSkins, List<Skin> tournamentSkins, List<Skin> specialSkins, ref UISkinItem selectedSkin, ref int equippedSkinIndex, List<UISkinItem> skinItems)
    {
        // Starts at -1 so the pre-increment in PopulateSkinGroup first lands on item 0.
        int numUsedUISkins = -1;

        if (specialSkins.Count > 0)
        {
            AddDividerItem(m_specialDivider);

            numUsedUISkins = PopulateSkinGroup(skinSelector, skinItems, specialSkins, numUsedUISkins, ref selectedSkin, ref equippedSkinIndex);
        }

        // The unlocked divider and group are always shown, even when empty; the other groups
        // appear only when non-empty.
        AddDividerItem(m_unlockedDivider);
        numUsedUISkins = PopulateSkinGroup(skinSelector, skinItems, unlockedSkins, numUsedUISkins, ref selectedSkin, ref equippedSkinIndex);

        if (missionSkins.Count > 0)
        {
            AddDividerItem(m_missionDivider);

            numUsedUISkins = PopulateSkinGroup(skinSelector, skinItems, missionSkins, numUsedUISkins, ref selectedSkin, ref equippedSkinIndex);
        }

        if (tournamentSkins.Count > 0)
        {
            AddDividerItem(m_tournamentDivider);

            numUsedUISkins = PopulateSkinGroup(skinSelector, skinItems, tournamentSkins, numUsedUISkins, ref selectedSkin, ref equippedSkinIndex);
        }

        // Done before EquipPreviewSkin, so a queued or event skin chosen there acts after the
        // equipped one. equippedSkinIndex is a pool index.
        if (selectedSkin != null)
        {
            SetScrollBarPosition(equippedSkinIndex);

            skinSelector.EquipSkin(selectedSkin);
        }

        return numUsedUISkins;
    }

    private void EquipPreviewSkin(UISkinSelector skinSelector, List<UISkinItem> skinItems, List<Skin> specialSkins, int eventSkinIndex, UISkinItem selectedSkin)
    {
        // A queued skin takes priority over the event preview.
        if (m_nextToSelect != null)
        {
            for (int skinIndex = 0; skinIndex < skinItems.Count; skinIndex++)
            {
                if (skinItems[skinIndex].Skin.Data == m_nextToSelect)
                {
                    SetScrollBarPosition(skinIndex);
                    skinSelector.EquipSkin(skinItems[skinIndex]);
                    // Sets the current selection and also queues it as the screen's next default
                    // object.
                    UIController.Instance.SkinsScreen.SetSelected(skinItems[skinIndex].SelectButton.gameObject);
                    UIController.Instance.SkinsScreen.QueueNextDefaultObject(skinItems[skinIndex].SelectButton.gameObject);
                    m_nextToSelect = null;
                    break;
                }
            }
        }
        else if (SkinEventManager.Instance.IsSkinEventActive && m_previewEventSkin && eventSkinIndex >= 0 && specialSkins != null && specialSkins.Count > 0 && selectedSkin != UISkinItems[eventSkinIndex])
        {
            // Runs only when the event skin is among the specials and is not already the equipped
            // item; it is previewed, not equipped.
            SetScrollBarPosition(eventSkinIndex);
            skinSelector.PreviewSkin(UISkinItems[eventSkinIndex]);
            UIController.Instance.SkinsScreen.QueueNextDefaultObject(UISkinItems[eventSkinIndex].SelectButton.gameObject);
            m_previewEventSkin = false;
        }
    }

    /// <summary>
    /// Writes items in sequence starting after numUsedUISkins and returns the new last index. If
    /// several skins report equipped, the last one overwrites selectedSkin.
    /// </summary>
    private int PopulateSkinGroup(UISkinSelector skinSelector, List<UISkinItem> skinItems, List<Skin> skins, int numUsedUISkins, ref UISkinItem selectedSkin, ref int equippedSkinIndex)
    {
        for (int j = 0; j < skins.Count; j++)
        {
            UISkinItem skinItem = UISkinItems[++numUsedUISkins];

            PopulateSkinItem(ref skinItem, skins[j], skinSelector);

            skinItems.Add(skinItem);

            if (ShipManager.Instance.IsEquipped(skins[j]))
            {
                selectedSkin = skinItem;
                equippedSkinIndex = numUsedUISkins;
            }
        }
        return numUsedUISkins;
    }

    /// <summary>
    /// Only mission and tournament are pruned: an unlocked event skin is excluded from specials by
    /// their !Unlocked filter, so it stays in the unlocked group.
    /// </summary>
    private void MigrateRegularSkinToSpecial(List<Skin> unlockedSkins, List<Skin> missionSkins, List<Skin> tournamentSkins, Skin specialSkin)
    {
        if (missionSkins.Contains(specialSkin))
        {
            missionSkins.Remove(specialSkin);
        }

        if (tournamentSkins.Contains(specialSkin))
        {
            tournamentSkins.Remove(specialSkin);
        }
    }

    private void CreateSpecialSkinList(out List<Skin> specialSkins, List<Skin> skins, Skin specialSkin)
    {
        // Locked Special-pool skins plus the event skin while locked, highest rarity first, then
        // by localized name.
        specialSkins = skins.FindAll(x => !x.Unlocked && ((x.Pool == SkinPool.Special || (specialSkin != null && x == specialSkin)))).OrderByDescending(x => x.Rarity).ThenBy(x => x.LocalisedName).ToList();
    }

    private void CreateSkinLists(ShipModel ship, out List<Skin> skins, out List<Skin> unlockedSkins, out List<Skin> missionSkins, out List<Skin> tournamentSkins, out List<Skin> specialSkins, Skin specialSkin)
    {
        // Copy of the ship's list; the group lists below are built from it.
        skins = new List<Skin>(ship.Skins);

        unlockedSkins = skins.FindAll(x => x.Unlocked).OrderByDescending(x => x.Rarity).ThenBy(x => x.LocalisedName).ToList();

        // Tournament rewards are kept out even when in the mission pool; the tournament group
        // takes them.
        missionSkins = skins.FindAll(x => !x.Unlocked && x.Pool == SkinPool.Mission && !SkinRewardUtilities.IsTournamentReward(x)).OrderByDescending(x => x.Rarity).ThenBy(x => x.LocalisedName).ToList();

        // Rewards come first, then rarity ascending, unlike the descending order of the other
        // groups, then name.
        tournamentSkins = skins.FindAll(x => !x.Unlocked && (x.Pool == SkinPool.Tournament || SkinRewardUtilities.IsTournamentReward(x))).OrderByDescending(SkinRewardUtilities.IsTournamentReward).ThenBy(x => x.Rarity).ThenBy(x => x.LocalisedName).ToList();

        CreateSpecialSkinList(out specialSkins, skins, specialSkin);

        MigrateRegularSkinToSpecial(unlockedSkins, missionSkins, tournamentSkins, specialSkin);
    }

    public void SetScrollBarPosition(int index)
    {
        // Searches up the parent chain; without a ScrollRect the call does nothing.
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();

        if (scrollRect != null)
        {
            scrollRect.SnapToTarget(index);
        }
    }

    public void UnloadResources()
    {
        for (int i = 0; i < UISkinItems.Count; i++)
        {
            if (UISkinItems[i] != null)
                UISkinItems[i].UnloadResources();
        }
    }

    public bool IsShowingNotifications()
    {
        for (int i = 0; i < UISkinItems.Count; ++i)
        {
            if (UISkinItems[i].NotificationIcon.activeInHierarchy)
                return true;
        }
        return false;
    }

    private void InitialiseDividers(bool hasSpecials)
    {
        // The template is active while cloning so clones start active; it is hidden again
        // afterwards.
        DividerTemplate.gameObject.SetActive(true);

        if(m_specialDivider == null)
            m_specialDivider = CreateDivider(SkinsSpecialKey);

        if(m_unlockedDivider == null)
            m_unlockedDivider = CreateDivider(SkinsYourKey);

        if(m_tournamentDivider == null)
            m_tournamentDivider = CreateDivider(SkinsTournamentKey);

        if(m_missionDivider == null)
            m_missionDivider = CreateDivider(SkinsMissionKey);

        DividerTemplate.gameObject.SetActive(false);

        // Dividers are hidden here, and AddDividerItem reactivates the ones used this pass, so
        // empty groups show no divider.
        m_unlockedDivider.SetActive(false);
        m_tournamentDivider.SetActive(false);
        m_missionDivider.SetActive(false);

        m_specialDivider.SetActive(hasSpecials);
    }

    private GameObject CreateDivider(string title)
    {
        GameObject dividerClone = Instantiate(DividerTemplate);

        Text text = dividerClone.GetComponentInChildren<Text>();
        // Localized once here; RefreshDividers rewrites it later.
        text.SetText(UILocalise.GetLocalizedString(title));

        dividerClone.transform.SetParent(transform, false);
        dividerClone.transform.SetAsLastSibling();

        return dividerClone;
    }

    private void AddDividerItem(GameObject divider)
    {
        divider.SetActive(true);
        // Reparented and moved last so it sits before the items of the group filled next.
        divider.transform.SetParent(transform, false);
        divider.transform.SetAsLastSibling();
    }

    private void ExpandSkinsList(int newSize)
    {
        if (newSize > UISkinItems.Count)
        {
            // Same pattern as InitialiseDividers: active template gives active clones, then hidden
            // again.
            SkinTemplate.gameObject.SetActive(true);
            int origSize = UISkinItems.Count;

            for (int i = origSize; i < newSize; i++)
            {
                UISkinItem skinItem = CreateSkinItem();
                UISkinItems.Add(skinItem);
            }

            SkinTemplate.gameObject.SetActive(false);
        }
    }

    private UISkinItem CreateSkinItem()
    {
        UISkinItem newItem = Instantiate<UISkinItem>(SkinTemplate);
        newItem.transform.SetParent(transform, false);
        newItem.transform.SetAsLastSibling();

        return newItem;
    }

    private void PopulateSkinItem(ref UISkinItem skinItem, Skin skin, UISkinSelector skinSelector)
    {
        // Reactivates an item an earlier pass disabled as unused.
        if (!skinItem.gameObject.activeInHierarchy)
            skinItem.gameObject.SetActive(true);

        // Moving it last keeps display order equal to fill order, after the group's divider.
        skinItem.transform.SetParent(transform, false);
        skinItem.transform.SetAsLastSibling();
        skinItem.PopulateWithSkin(skin, skinSelector);
    }

    private void DisableUnusedUISkinItems(int numOfUsedSkins)
    {
        if (UISkinItems.Count > numOfUsedSkins)
        {
            // Hides everything from index numOfUsedSkins on; does nothing when the pool has no
            // spare items.
            for (int i = numOfUsedSkins; i < UISkinItems.Count; i++)
            {
                if (UISkinItems[i].gameObject.activeInHierarchy)
                {
                    UISkinItems[i].gameObject.SetActive(false);
                }
            }
        }
    }
}

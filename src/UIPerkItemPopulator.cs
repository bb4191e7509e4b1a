/*
 * Creates one perk item per entry in the perk database by cloning a template into the container at
 * the same index. Each item is marked as upgraded when the ship's mod manager reports a perk
 * modifier of that perk's type. Refresh repeats that upgraded check for the items already built,
 * so PopulateItems must run first. The created Selectables go to an optional animation toggler on
 * the same object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPerkItemPopulator : MonoBehaviour
{
    [SerializeField]
    private UIPerkItem m_perkItemTemplate;

    [SerializeField]
    private List<Transform> m_perkItemContainers;

    private List<UIPerkItem> m_perksItems;

    public List<UIPerkItem> PerkItems
    {
        get
        {
            return m_perksItems;
        }
    }

    public void PopulateItems()
    {
        var selectables = new List<Selectable>();

        m_perksItems = new List<UIPerkItem>();

        var upgradedPerks = MelriLor.Core.Singleton<ShipManager>.Instance.ModManager.GetPerkModifiers();

        var freePerkList = PerkDatabase.Instance.Perks;
        // Containers are indexed by perk index, so the container list needs at least as many
        // entries as the database has perks.
        for(int i = 0; i < freePerkList.Count; ++i)
        {
            var perkData = freePerkList[i];
            var perkGo = Object.Instantiate(m_perkItemTemplate.gameObject);
            var perkItem = perkGo.GetComponent<UIPerkItem>();

            // SetParent with false keeps the clone's local values. Position and scale are then
            // reset so each item sits at its container's origin at unit size.
            perkGo.transform.SetParent(m_perkItemContainers[i], false);
            perkGo.name = perkData.ShortName;

            perkGo.transform.localPosition = Vector3.zero;
            perkGo.transform.localScale = Vector3.one;

            perkItem.Initialise(perkData);

            bool isUpgradedPerk = false;
            // This is a linear scan by type. For example, with modifiers of types A and C, a perk
            // of type C counts as upgraded and one of type B does not. Duplicate modifiers of one
            // type give the same result.
            for (int j = 0; j < upgradedPerks.Count; ++j)
            {
                if(upgradedPerks[j].PerkType == perkData.Type)
                {
                    isUpgradedPerk = true;
                    break;
                }
            }

            perkItem.ResetState(isUpgradedPerk);

            m_perksItems.Add(perkItem);
            selectables.Add(perkGo.GetComponentInChildren<Selectable>());
        }

        // The template is hidden rather than destroyed, so it stays available to clone from.
        m_perkItemTemplate.gameObject.SetActive(false);

        var togglerAnim = GetComponent<PopulatedSelectableAnimationTriggerToggler>();
        if (togglerAnim != null)
        {
            togglerAnim.SetPopulatedSelectables(selectables);
            togglerAnim.Refresh();
        }
    }

    public void Refresh()
    {
        var upgradedPerks = MelriLor.Core.Singleton<ShipManager>.Instance.ModManager.GetPerkModifiers();

        for (int i = 0; i < m_perksItems.Count; ++i)
        {
            bool isUpgradedPerk = false;
            for (int j = 0; j < upgradedPerks.Count; ++j)
            {
                // Items are matched to modifiers through the PerkData stored on each item by
                // Initialise.
                if (upgradedPerks[j].PerkType == m_perksItems[i].Data.Type)
                {
                    isUpgradedPerk = true;
                    break;
                }
            }

            m_perksItems[i].ResetState(isUpgradedPerk);
        }
    }

    public UIPerkItem GetPerkItemWithPerkData(PerkData perkData)
    {
        // Compares PerkData with ==, which is reference equality unless that type overloads it.
        // Returns null when no item matches.
        return m_perksItems.Find((UIPerkItem perk) => { return perk.Data == perkData; });
    }
}

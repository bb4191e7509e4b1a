/*
 * Creates one perk slot per container by cloning a template, and initialises each against the
 * PerkManager's slot at the same index: Empty when that slot is unlocked, Locked otherwise. The
 * template is destroyed afterwards. Refresh reuses the built slots, clearing each one's perk item
 * and re-initialising it from the current unlock state.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPerkSlotPopulator : MonoBehaviour
{
    [SerializeField]
    private UIPerkSlot m_perkSlotTemplate;

    [SerializeField]
    private List<Transform> m_perkSlotContainers;

    public List<UIPerkSlot> PerkSlots { get; set; }

    public void PopulateSlots()
    {
        var perkSlotList = MelriLor.Core.Singleton<PerkManager>.Instance.PerkSlots;

        PerkSlots = new List<UIPerkSlot>(m_perkSlotContainers.Count);

        // The loop follows the container count, so PerkManager must hold at least that many slots.
        // Any extra manager slots get no UI.
        for (int i = 0; i < m_perkSlotContainers.Count; ++i)
        {
            var perkSlotGo = Object.Instantiate(m_perkSlotTemplate.gameObject);

            perkSlotGo.transform.SetParent(m_perkSlotContainers[i], false);
            perkSlotGo.transform.localPosition = Vector3.zero;
            perkSlotGo.transform.localScale = Vector3.one;
            // A zero anchored position and zero size delta make the slot's rect exactly the area
            // between its anchors, so stretch anchors make it fill the container.
            perkSlotGo.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            perkSlotGo.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            var perkSlot = perkSlotGo.GetComponent<UIPerkSlot>();
            var state = perkSlotList[i].Unlocked ? UIPerkSlot.State.Empty : UIPerkSlot.State.Locked;
            perkSlot.Initialise(perkSlotList[i], state);

            PerkSlots.Add(perkSlot);
        }

        // After this the template is gone, so Refresh, not PopulateSlots, updates existing slots.
        Object.Destroy(m_perkSlotTemplate.gameObject);
    }

    public void Refresh()
    {
        var perkSlotList = MelriLor.Core.Singleton<PerkManager>.Instance.PerkSlots;

        for(int i = 0; i < PerkSlots.Count; ++i)
        {
            var perkSlot = PerkSlots[i];
            // Clearing PerkItem before Initialise drops any perk the slot showed before.
            perkSlot.PerkItem = null;
            var state = perkSlotList[i].Unlocked ? UIPerkSlot.State.Empty : UIPerkSlot.State.Locked;
            perkSlot.Initialise(perkSlotList[i], state);
        }
    }
}

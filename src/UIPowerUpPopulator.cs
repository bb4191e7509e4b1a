/*
 * In Start, builds one UIPowerUpItem per database power-up by cloning a template into the
 * container at the same index, destroys the template, and hands the items' buttons to an optional
 * animation toggler. Each later enable re-runs ResetState on every item. RefreshNotifications
 * updates each item's affordability badge.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPowerUpPopulator : MonoBehaviour
{
    [SerializeField]
    private UIPowerUpItem m_itemTemplate;

    [SerializeField]
    private List<Transform> m_itemContainers;

    private List<UIPowerUpItem> m_items;
    public List<UIPowerUpItem> Items
    {
        get
        {
            return m_items;
        }
    }

    private bool m_isInitialised;

    public void Start()
    {
        Populate();

        m_isInitialised = true;
    }

    private void OnEnable()
    {
        // The first enable is skipped because OnEnable runs before Start, when m_items has not
        // been built yet.
        if (m_isInitialised)
        {
            Refresh();
        }
    }

    public void Populate()
    {
        var selectables = new List<Selectable>();

        m_items = new List<UIPowerUpItem>();

        var powerUps = PowerUpDatabase.Instance.PowerUps;
        // Containers are indexed by power-up index, so there must be at least as many containers
        // as power-ups.
        for (int i = 0; i < powerUps.Count; ++i)
        {
            var data = powerUps[i];
            var itemGo = Object.Instantiate(m_itemTemplate.gameObject);
            var item = itemGo.GetComponent<UIPowerUpItem>();

            itemGo.transform.SetParent(m_itemContainers[i], false);
            item.Initialise(data.PowerUpData);
            
            m_items.Add(item);
            selectables.Add(item.SelectButton);
        }

        // Since the template is destroyed, Refresh rather than Populate is the way to update items
        // afterwards.
        Destroy(m_itemTemplate.gameObject);

        var togglerAnim = GetComponent<PopulatedSelectableAnimationTriggerToggler>();
        if (togglerAnim != null)
        {
            togglerAnim.SetPopulatedSelectables(selectables);
            togglerAnim.Refresh();
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < m_items.Count; ++i)
        {
            m_items[i].ResetState();
        }
    }

    public void RefreshNotifications()
    {
        for (int i = 0; i < m_items.Count; ++i)
        {
            m_items[i].RefreshNotification();
        }
    }
}

using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

// Populated selectables play their highlight animation only when a controller is in use, not with touch.
public class PopulatedSelectableAnimationTriggerToggler : MonoBehaviour
{
    [SerializeField]
    private string m_highlightedTrigger = "Highlighted";

    private List<Selectable> m_selectables = new List<Selectable>();

    void OnEnable()
    {
        Singleton<IOSControllerManager>.Instance.ControllerStateChanged += OnControllerStateChanged;
        Refresh();
    }

    void OnDisable()
    {
        Singleton<IOSControllerManager>.Instance.ControllerStateChanged -= OnControllerStateChanged;
    }

    public void SetPopulatedSelectables(List<Selectable> selectables)
    {
        m_selectables = selectables ?? new List<Selectable>();
    }

    public void Refresh()
    {
        bool controllers = Singleton<IOSControllerManager>.Instance.ControllersEnabled;
        foreach (Selectable selectable in m_selectables)
        {
            if (selectable != null)
            {
                selectable.animationTriggers.highlightedTrigger = controllers ? m_highlightedTrigger : selectable.animationTriggers.normalTrigger;
            }
        }
    }

    private void OnControllerStateChanged(bool enabled)
    {
        Refresh();
    }
}

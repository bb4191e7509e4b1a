/*
 * Stores each selected skin button's Selectable as the skins tab's current selection, so other
 * controls can navigate back to it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkinButton : FRButton
{
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        if (eventData.selectedObject != null)
        {
            UIController.Instance.SkinsScreen.SkinsTab.CurrentSelection = eventData.selectedObject.GetComponent<Selectable>();
        }
    }
}

/*
 * Navigating right from the equip button returns to the last selected skin, or uses normal
 * navigation when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinEquipButton : FRButton
{
    public override Selectable FindSelectableOnRight()
    {
        if (UIController.Instance.SkinsScreen.SkinsTab.CurrentSelection != null)
        {
            return UIController.Instance.SkinsScreen.SkinsTab.CurrentSelection;
        }

        return base.FindSelectableOnRight();
    }
}

/*
 * Drives the hangar screen where the player picks a ship skin, and hands most of its work to a
 * UISkinSelector. Awake subscribes to the static SkinEventManager.SkinEventEnded event, and
 * OnEnable rebuilds the selector's list each time the screen is shown. Every way out of the screen
 * (back, forward, the powerups tab and the end of the out-transition) calls
 * ShipManager.RestoreEquippedSkin. That puts back the equipped skin in place of a previewed one
 * before the hangar moves on and the transitioner is called.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class SkinsScreen : UIScreen
{
    public UISkinSelector SkinsTab;
   
    protected override void Awake()
    {
        base.Awake();

        Log.Debug("SkinsScreen - Awake()");

        InitialiseButtonSFX();
        // The handler is attached to a static event, so it can fire while this screen is hidden.
        // OnSkinEventExpired checks activeInHierarchy for that reason.
        SkinEventManager.SkinEventEnded += OnSkinEventExpired;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Log.Debug("SkinsScreen - OnEnable()");

        // Each time the screen is enabled, the list is rebuilt for whichever ship is current.
        SkinsTab.Refresh();
    }

    public override void OnTransitionInFinished()
    {
        base.OnTransitionInFinished();

        SelectDefaultObject();
    }

    public void TransitionBack()
    {
        Log.Debug("SkinsScreen - TransitionBack()");

        // Reverts any skin being previewed, so the ship leaves this screen wearing its equipped
        // skin.
        Singleton<ShipManager>.Instance.RestoreEquippedSkin();

        UIController.Instance.SetPreviousSelection(null);

        // Transition the user back to the pick yer poison screen
        HangarController.Instance.EnterPowerUps();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.MissionScreen);
    }

    public void TransitionForward()
    {
        Log.Debug("SkinsScreen - TransitionForward()");
		
		//  Remove free mod perks if you can no longer afford your slots
		if (!Singleton<PerkManager>.Instance.CanAffordPerkSlotsFromProfile())
        {
            // This runs before moving on, so the perks screen opens with free mod perks already
            // removed when the profile can't afford the slots.
            Singleton<PerkManager>.Instance.RemoveFreeModPerksFromAllSlots();
        }

        Singleton<ShipManager>.Instance.RestoreEquippedSkin();

        UIController.Instance.SetPreviousSelection(null);

        // Transition the user to the perks screen
        HangarController.Instance.EnterPerks();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward, this, UIController.PerksScreen);
    }

    public override void OnTransitionOutFinished()
    {
        Log.Debug("SkinsScreen - OnTransitionOutFinished()");
        base.OnTransitionOutFinished();

        Singleton<ShipManager>.Instance.RestoreEquippedSkin();

        // Unloading happens after the out-transition ends, so the list stays visible while the
        // screen animates out.
        SkinsTab.UnloadResources();
    }

    public void OnShipSwitched()
    {
        Log.Debug("SkinsScreen - OnShipSwitched()");
        SkinsTab.OnShipSwitched();
    }

    public void OnSkinsTabPressed(bool toggledOn)
    {
        Log.Debug("SkinsScreen - OnSkinsTabPressed()");
        if (toggledOn)
            SkinsTab.Refresh();
    }

    public void OnPowerupsTabPressed(bool toggledOn)
    {
        Log.Debug("SkinsScreen - OnPowerupsTabPressed()");
        // Leaving for the powerups tab drops any preview in the same way as leaving the screen.
        if (toggledOn)
            Singleton<ShipManager>.Instance.RestoreEquippedSkin();
    }

    public void OnSkinEventExpired()
    {
        // While the screen is inactive, the event is ignored. OnEnable's Refresh rebuilds the list
        // on the next showing anyway.
        if (gameObject.activeInHierarchy)
        {
            SkinsTab.OnSkinEventExpired();
        }
    }
}

/*
 * A Button that also sets its Animator triggers itself on each state transition. It clears all
 * four state triggers before setting the new one. While the IOSControllerManager reports
 * controllers enabled, a button that is selected and highlighted replays its highlighted
 * transition every frame.
 */
using UnityEngine.UI;
using UnityEngine;
using MelriLor.Core;

public class CustomTransitionButton : Button
{
    private void Update()
    {
        // The highlighted transition is reapplied instantly each frame, but only for the currently
        // selected object while controller input is enabled.
        if (Singleton<IOSControllerManager>.Instance.ControllersEnabled && UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == gameObject && currentSelectionState == SelectionState.Highlighted)
        {
            DoStateTransition(SelectionState.Highlighted, true);
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        base.DoStateTransition(state, instant);

        string triggername;
        // Any state not listed maps to an empty trigger name, which TriggerAnimation ignores.
        switch (state)
        {
            case SelectionState.Normal:
                triggername = animationTriggers.normalTrigger;
                break;
            case SelectionState.Highlighted:
                triggername = animationTriggers.highlightedTrigger;
                break;
            case SelectionState.Pressed:
                triggername = animationTriggers.pressedTrigger;
                break;
            case SelectionState.Disabled:
                triggername = animationTriggers.disabledTrigger;
                break;
            default:
                triggername = string.Empty;
                break;
        }

        // Triggers are set only while the object is active in the hierarchy.
        if (gameObject.activeInHierarchy)
        {
            TriggerAnimation(triggername);
        }
    }

    private void TriggerAnimation(string triggername)
    {
        if (animator == null || !animator.enabled || !animator.isActiveAndEnabled || animator.runtimeAnimatorController == null || string.IsNullOrEmpty(triggername))
        {
            return;
        }

        // Resetting all four triggers first means a trigger set earlier but not yet consumed
        // cannot fire after the new one.
        animator.ResetTrigger(animationTriggers.normalTrigger);
        animator.ResetTrigger(animationTriggers.pressedTrigger);
        animator.ResetTrigger(animationTriggers.highlightedTrigger);
        animator.ResetTrigger(animationTriggers.disabledTrigger);
        animator.SetTrigger(triggername);
    }
}

/*
 * On entering the state, toggles pause and hides the letterbox, the overlay and the run pause
 * button; on exit it toggles pause again and shows each of them. Because pause is toggled rather
 * than set, every enter must be matched by an exit, or the game is left in the opposite pause
 * state.
 */
using UnityEngine;
using MelriLor.Core;

public class NUFPauseStateBehaviour : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PauseManager.TogglePause();
		Singleton<CinematicLetterbox>.Instance.Hide(true);
		UIController.Instance.Overlay.HideOverlay();
		UIController.Instance.RunScreen.HidePauseButton();
	}
	
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		PauseManager.TogglePause();
		Singleton<CinematicLetterbox>.Instance.Hide(false);
		UIController.Instance.Overlay.ShowOverlay();
		UIController.Instance.RunScreen.ShowPauseButton();
	}
}

/*
 * Resumes the run screen when the animator leaves the state carrying this behaviour.
 */
using UnityEngine;
using MelriLor.Core;

public class PauseCountdownStateBehaviour : StateMachineBehaviour
{
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UIController.Instance.RunScreen.Resume();
	}
}

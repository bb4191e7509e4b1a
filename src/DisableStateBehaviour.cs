/*
 * Disables the animator itself on entering this state, so it stops animating until something
 * enables it again.
 */
using UnityEngine;

public class DisableStateBehaviour : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		animator.enabled = false;
	}

}

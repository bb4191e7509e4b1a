/*
 * Turns the input shield off whenever the animator enters the attached state.
 */
using UnityEngine;

public class InputShieldStateBehaviour : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		InputShield.Instance.Disable();
	}
}

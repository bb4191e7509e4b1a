/*
 * Switches the game to its FreshRun state each time the animator enters the state this is attached
 * to.
 */
using UnityEngine;

public class FreshRunStateBehaviour : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Game.Instance.SetState(Game.GameState.FreshRun);
	}
}

/*
 * Disables the HUD store button on entering this state and re-enables it on leaving, so the button
 * is off only while the state is active.
 */
using UnityEngine;

public class NUFGarageStateBehaviour : StateMachineBehaviour
{
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		UIController.Instance.HUD.EnableStoreButton(false);
	}

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UIController.Instance.HUD.EnableStoreButton(true);
    }

}

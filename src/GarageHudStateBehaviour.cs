/*
 * On entering a state tagged ShowToolbar, shows the garage HUD through the UIController on the
 * animator's object; states without that tag do nothing.
 */
using UnityEngine;

public class GarageHudStateBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo , int layerIndex)
    {
		if (stateInfo.IsTag("ShowToolbar"))
		{
            animator.GetComponent<UIController>().ShowGarageHud();
        }
    }
}

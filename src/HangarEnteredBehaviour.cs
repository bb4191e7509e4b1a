/*
 * Raises the global hangar-entered event each time the animator enters the state carrying this
 * behaviour.
 */
using UnityEngine;

public class HangarEnteredBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo , int layerIndex)
    {
        GameEventManager.Instance.HangerEntered.Invoke();
    }
}

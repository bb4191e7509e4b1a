using UnityEngine;

/// <summary>
/// Raises the Canvas on the animator's object to sorting order 2 while the state is active and sets
/// it to 1 on exit, whatever its order was before.
/// </summary>
public class SortingOverrideStateBehaviour : StateMachineBehaviour
{
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo , int layerIndex)
	{
        animator.GetComponent<Canvas>().sortingOrder = 2;
	}

    public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo , int layerIndex)
    {
        animator.GetComponent<Canvas>().sortingOrder = 1;
    }
}

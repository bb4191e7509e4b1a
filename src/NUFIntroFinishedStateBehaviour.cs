/*
 * Counts frame time from state entry and, once it exceeds AnimTrigger seconds (3 by default),
 * fires NUF.IntroFinished on the hangar animator.
 */
using UnityEngine;

public class NUFIntroFinishedStateBehaviour : StateMachineBehaviour 
{
	public float AnimTrigger = 3f;
	
	private float m_timer;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		m_timer = 0.0f;
    }

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		if (m_timer >= 0.0f)
		{
			m_timer += Time.deltaTime;
			
			if (m_timer > AnimTrigger)
			{
				Game.Instance.HangarController.Animator.SetTrigger("NUF.IntroFinished");
				// A negative timer marks the trigger as fired and stops counting; OnStateEnter
				// resets it to 0 for the next entry.
				m_timer = -1f;
			}
		}
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
    
}

/*
 * Keeps the input shield on while a transition state plays. It then drops the shield and tells the
 * UI transitioner the transition is complete, once per entry: when normalized time reaches 1, or
 * on exit if the state ends first. OnStateEnter resets m_hasTriggered, so the update path and the
 * exit path never both fire within one entry.
 */
using MelriLor.Core;

using UnityEngine;

public class TransitionStateBehaviour : StateMachineBehaviour
{
    bool m_hasTriggered;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo state , int layerIndex)
    {
		InputShield.Instance.Enable();
        m_hasTriggered = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo state , int layerIndex)
    {
        if ( !m_hasTriggered && state.normalizedTime >= 1.0f )
		{
			TriggerTransitionComplete();
		}
    }

    override public void OnStateExit( Animator animator, AnimatorStateInfo state , int layerIndex)
    {
        if ( !m_hasTriggered )
		{
			TriggerTransitionComplete();
		}
    }

	/// <summary>
	/// Sets the flag before calling TransitionComplete, so a following exit in the same entry does
	/// not report the transition a second time.
	/// </summary>
	private void TriggerTransitionComplete()
	{
		InputShield.Instance.Disable();
		m_hasTriggered = true;
		UIController.Instance.Transitioner.TransitionComplete();
	}
}

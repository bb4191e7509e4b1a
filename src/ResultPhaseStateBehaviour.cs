/*
 * Plays its configured results-screen phase on the first entry into the state and advances past
 * that phase the first time normalized time reaches 1. Neither flag is ever reset, so each
 * behaviour instance plays and increments its phase only once, even if the state is entered again.
 */
using UnityEngine;

public class ResultPhaseStateBehaviour : StateMachineBehaviour
{
	public ResultsScreen.Phase Phase;
	
	private bool m_hasPlayed;
	
	private bool m_hasTriggered;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        if (!m_hasPlayed)
		{
			PlayPhase();
			m_hasPlayed = true;
		}
	}

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.normalizedTime >= 1.0f && !m_hasTriggered)
		{
			IncrementPhase();

            m_hasTriggered = true;
		}
	}

	private void PlayPhase()
	{
		UIController.Instance.ResultsScreen.PlayPhase(Phase);
	}

	private void IncrementPhase()
	{
		UIController.Instance.ResultsScreen.IncrementPhase(Phase);
	}
}

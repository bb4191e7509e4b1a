/*
 * Sends each configured string, in array order, as a trigger to the UIController: the
 * m_onEnterStrings array when the animator enters the state, and the m_onExitStrings array when it
 * leaves. A null or empty array sends nothing.
 */
using UnityEngine;

// switch between HUD states
public class SetFlowTriggerStateBehaviour : StateMachineBehaviour
{
    public string[] m_onEnterStrings;
    public string[] m_onExitStrings;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo , int layerIndex)
    {
        // The null check lets an unassigned array be left out of the inspector without breaking
        // the enter callback.
        if ( m_onEnterStrings != null && m_onEnterStrings.Length > 0)
        {
            for ( int i = 0; i < m_onEnterStrings.Length; i++ )
            {
                UIController.Instance.SetTrigger( m_onEnterStrings[i] );
            }
        }
    }

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        if (m_onExitStrings != null && m_onExitStrings.Length > 0)
        {
            for (int i = 0; i < m_onExitStrings.Length; i++)
            {
                UIController.Instance.SetTrigger(m_onExitStrings[i]);
            }
        }		
	}
}

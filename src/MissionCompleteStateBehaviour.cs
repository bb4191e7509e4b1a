/*
 * On state exit, reports mission completion to the UIDailyMission on the animator's object once.
 * The flag stays unset while that component is missing, so a later exit tries again.
 */
using UnityEngine;

public class MissionCompleteStateBehaviour : StateMachineBehaviour
{
	bool m_triggered;

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if ( !m_triggered )
		{
			UIDailyMission mission = animator.GetComponent<UIDailyMission>();
			if (mission != null)
			{
				mission.OnMissionComplete();
				m_triggered = true;
			}
		}
    }

}

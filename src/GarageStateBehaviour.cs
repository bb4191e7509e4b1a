/*
 * Resumes the cross-promotion singleton when the animator enters a state named exactly Garage;
 * entering any other state with this behaviour leaves it untouched.
 */
using MelriLor.Core;
using MelriLor.CrossPromo;

using UnityEngine;

public class GarageStateBehaviour : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo , int layerIndex)
    {
        if (stateInfo.IsName("Garage"))
        {
            Singleton<CrossPromo>.Instance.Resume();
        }
    }
}

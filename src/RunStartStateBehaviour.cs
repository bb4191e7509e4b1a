/*
 * On entering the run-start state, turns letterboxing on, sets the game to InitialisingRun, hides
 * the garage HUD and pauses cross-promotion, in that order.
 */
using UnityEngine;
using MelriLor.Core;
using MelriLor.CrossPromo;

public class RunStartStateBehaviour : StateMachineBehaviour
{
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Singleton<CinematicLetterbox>.Instance.EnableLetterboxing(true);

        Game.Instance.SetState(Game.GameState.InitialisingRun);

        UIController.Instance.HideGarageHud();

        Singleton<CrossPromo>.Instance.Pause();
	}
}

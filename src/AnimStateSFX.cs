/*
 * Plays an audio event through the AudioManager when an animator state is entered and, if
 * StopOnExit is set, stops it when the state is left.
 */
using System;
using UnityEngine;
using Audio;
using MelriLor.Core;

public class AnimStateSFX : StateMachineBehaviour
{
	[NonSerialized]
	public string EventPath;
	
	public string AudioEvent;
	
	public bool StopOnExit;

	private bool m_globalPath;

	private IPlayingAudioEvent m_playingEvent;

	private void OnEnable()
	{
		// Names starting with "SFX/" are played as given; any other name is played with EventPath
		// put in front, and nothing plays while EventPath is empty.
		if(!String.IsNullOrEmpty(AudioEvent))
			m_globalPath = AudioEvent.StartsWith("SFX/");
	}
	
	public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) 
	{
		if (m_globalPath)
			m_playingEvent = Singleton<AudioManager>.Instance.PlaySFX( AudioEvent );
		else if (!String.IsNullOrEmpty(EventPath))
			m_playingEvent = Singleton<AudioManager>.Instance.PlaySFX( EventPath+AudioEvent );
	}
	
	public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex ) 
	{
		if (StopOnExit && m_playingEvent != null )
			m_playingEvent.Stop(false);
	}
}

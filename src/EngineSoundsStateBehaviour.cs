/*
 * Once the state passes m_startEngineAtNormalizedTime (halfway by default), each update fades both
 * engine sounds toward 0.8 volume by 0.01. Both are set from the whine's volume, so the bass
 * tracks it. Starting from silence, the fade takes 80 updates.
 */
using UnityEngine;

public class EngineSoundsStateBehaviour : StateMachineBehaviour
{
	private const float m_engineVolume = 0.8f;
	private const float m_fadeSpeed = 0.01f;
	public float m_startEngineAtNormalizedTime = 0.5f;

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// start fading up the engine sounds
		if (stateInfo.normalizedTime > m_startEngineAtNormalizedTime)
		{
			float volume = Mathf.MoveTowards(Ship.Instance.EngineSounds.EngineWhine.Volume, m_engineVolume, m_fadeSpeed);
			Ship.Instance.EngineSounds.EngineWhine.Volume = volume;
			Ship.Instance.EngineSounds.EngineBass.Volume = volume;
		}
	}
}

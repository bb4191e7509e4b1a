// Stands in for the Beat Synchronizer asset's BeatSynchronizer: starts the music on its AudioSource
// and counts its beats from the bpm and the time since it started.
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class BeatSynchronizer : MonoBehaviour
{
	public float bpm = 120f;

	private float m_startTime;
	private bool m_started;

	// The number of beats since the music started; -1 before it starts.
	public int BeatIndex
	{
		get
		{
			if (!m_started || bpm <= 0f || Time.time < m_startTime)
				return -1;
			return Mathf.FloorToInt((Time.time - m_startTime) * bpm / 60f);
		}
	}

	public void Play(float delay)
	{
		GetComponent<AudioSource>().PlayDelayed(delay);
		m_startTime = Time.time + delay;
		m_started = true;
	}
}

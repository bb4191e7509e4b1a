// Stands in for the Beat Synchronizer asset's BeatCounter: on each beat of the BeatSynchronizer
// below it, raises its beat type in the masks of the BeatObservers beside it for the next frame.
using UnityEngine;

public class BeatCounter : MonoBehaviour
{
	public SynchronizerData.BeatType beatValue = SynchronizerData.BeatType.DownBeat;

	private int m_lastBeat = -1;

	private void LateUpdate()
	{
		BeatObserver[] observers = GetComponents<BeatObserver>();
		foreach (BeatObserver observer in observers)
			observer.beatMask &= ~beatValue;

		BeatSynchronizer synchronizer = GetComponentInChildren<BeatSynchronizer>();
		int beat = synchronizer != null ? synchronizer.BeatIndex : -1;
		if (beat != m_lastBeat && beat >= 0)
		{
			foreach (BeatObserver observer in observers)
				observer.beatMask |= beatValue;
		}
		m_lastBeat = beat;
	}
}

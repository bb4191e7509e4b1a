// Stands in for the Beat Synchronizer asset's BeatObserver: the beats seen this frame.
using UnityEngine;

public class BeatObserver : MonoBehaviour
{
	public SynchronizerData.BeatType beatMask;
}

// Stands in for the Beat Synchronizer asset's SynchronizerData: the kinds of beat it reports.
using System;

public static class SynchronizerData
{
	[Flags]
	public enum BeatType
	{
		None = 0,
		DownBeat = 1,
	}
}

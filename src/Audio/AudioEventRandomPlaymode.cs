/*
 * Picks a sample at random, using each sample's Parameter as its weight, and can avoid picking the
 * same sample twice in a row.
 */
using UnityEngine;
using Random=UnityEngine.Random;

namespace Audio
{
	public class AudioEventRandomPlaymode : AudioEventPlaymode {
		public AudioEvent Parent;

		[Tooltip("No Repeats will not play the same sample consecutively.")]
		public bool NoRepeats;

		int m_lastSample = -1;

		public AudioEventRandomPlaymode() { }
		public AudioEventRandomPlaymode(AudioEvent parent)
		{
			Parent = parent;
		}

		public override void Play( AudioPlayingEvent audio )
		{
			var weights = new int[Parent.Samples.Count];
			for (int i = 0 ; i < weights.Length; ++i)
				weights[i] = Parent.Samples[i].Parameter;
			
			var sampleIndex = RandomUtility.WeightedRandom(weights);
			if (NoRepeats && sampleIndex == m_lastSample)
			{
				// A repeat moves on to the next sample, wrapping: with 3 samples a repeat of index
				// 2 becomes 0.
				sampleIndex = (sampleIndex+1) % Parent.Samples.Count;
			}
			m_lastSample = sampleIndex;
			
			Parent.Samples[sampleIndex].Play( audio );
		}

		public override void SetParameter( int param )
		{
			// The parameter is taken as the last played index, so NoRepeats avoids that sample
			// next.
			m_lastSample = param;
		}
		
		public override void Restart()
		{
			m_lastSample = -1;
		}
	}
}

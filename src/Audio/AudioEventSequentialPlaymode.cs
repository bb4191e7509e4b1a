/*
 * Steps through samples in list order, playing each one as many times as its Parameter, then
 * either cycles back to the start or keeps repeating the last sample.
 */
using UnityEngine;

namespace Audio
{
	public class AudioEventSequentialPlaymode : AudioEventPlaymode
	{
		public AudioEvent Parent;

		[Tooltip("Cycle will loop back to the first sample once sequence completes, otherwise continue to repeat last sample of sequence")]
		public bool Cycle;

		int m_currentIndex = 0;

		public AudioEventSequentialPlaymode() { }
		public AudioEventSequentialPlaymode(AudioEvent parent)
		{
			Parent = parent;
		}

		public override void Play( AudioPlayingEvent audio )
		{
			// create accumulated weight values that can be used as sequence indices 
			var counters = new int[Parent.Samples.Count];
			for( int i = 0 ; i < counters.Length; ++i )
			{
				counters[i] = Parent.Samples[i].Parameter;
				if (i > 0)
					counters[i] += counters[i-1];
			}

			// find sample index whose counter range we are inside of
			int sampleIndex = 0;
			// With Parameters 2 and 1 the running totals are 2 and 3, so indices 0 and 1 play
			// sample 0 and index 2 plays sample 1.
			for (int t = 0; t <= m_currentIndex; ++t)
			{
				while( sampleIndex < counters.Length && t >= counters[sampleIndex] )
					sampleIndex++;
			}
			
			sampleIndex = Mathf.Clamp(sampleIndex, 0, Parent.Samples.Count-1);
			
			// play sample and increment counter
			Parent.Samples[sampleIndex].Play( audio );
			
			m_currentIndex++;
			// Without Cycle the index stays at the total, which falls past the last range and is
			// clamped back to the last sample.
			if (m_currentIndex >= counters[counters.Length-1])
				m_currentIndex = Cycle ? 0 : counters[counters.Length-1];
		}

		public override void SetParameter( int param )
		{
			m_currentIndex = param;
		}
		
		public override void Restart()
		{
			m_currentIndex = 0;
		}
	}
}

/*
 * Defines how an AudioEvent picks which sample to play: the base class does nothing, and the
 * parameter variant plays the sample whose Parameter equals its current value.
 */
using UnityEngine;
using System;
using Random=UnityEngine.Random;

namespace Audio
{
	public class AudioEventPlaymode : ScriptableObject
	{
		public virtual void Play(AudioPlayingEvent audio) { }

		public virtual void SetParameter( int param ) { }

		public virtual int GetParameter()
		{
			return 0;
		}

		public virtual void Restart() { }
	}

	public class AudioEventParameterPlaymode : AudioEventPlaymode
	{
		public AudioEvent Parent;
		
		[Tooltip("Initial value parameter takes in order to select sample to play")]
		public int Parameter;

		public AudioEventParameterPlaymode() { }
		public AudioEventParameterPlaymode(AudioEvent parent)
		{
			Parent = parent;
		}

		public override void Play(AudioPlayingEvent audio)
		{
			foreach(var sample in Parent.Samples)
			{
				// Only the first matching sample plays; with no match the playing event is told it
				// has no sample.
				if (sample.Parameter == Parameter)
				{
					sample.Play(audio);
					return;
				}				
			}
			audio.SetPlayingSample(null);
		}

		public override void SetParameter( int param )
		{
			Parameter = param;
		}
		
		public override int GetParameter()
		{
			return Parameter;
		}
		
		public override void Restart()
		{
			// Resets to 0, not to the value set in the inspector.
			Parameter = 0;
		}
	}
}

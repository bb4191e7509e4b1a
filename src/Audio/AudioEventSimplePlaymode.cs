/*
 * Always plays the first sample of the parent event; SetParameter and Restart do nothing, so every
 * play gives the same sample.
 */
using UnityEngine;
using System;
using Random=UnityEngine.Random;

namespace Audio
{
	public class AudioEventSimplePlaymode : AudioEventPlaymode {
		public AudioEvent Parent;

		public AudioEventSimplePlaymode(){ }
		public AudioEventSimplePlaymode(AudioEvent parent)
		{
			Parent = parent;
		}

		public override void Play(AudioPlayingEvent audio)
		{
			Parent.Samples[0].Play(audio);
		}

		public override void SetParameter( int param ) { }
		
		public override void Restart() { }
	}
}

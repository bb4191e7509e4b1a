using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Audio
{
	/// <summary>
	/// A sound: the clips played together, each on its own channel.
	/// </summary>
	public class AudioSample : ScriptableObject
	{
		public enum ChannelSelectionMode
		{
			FreeOnly,
			StealOldest
		}

		[Serializable]
		public class SampleClip
		{
			[Tooltip("FreeOnly: skip the clip when every channel is busy. StealOldest: take the non-looping channel that has played longest.")]
			public ChannelSelectionMode ChannelSelection;
			public AudioMixerGroup Mixer;
			public AudioClip Clip;
			public float Volume = 1;
			public float Pitch = 1;
			public bool Loop;
			public float Delay;
		}

		public List<SampleClip> Clips = new List<SampleClip>();
	}
}

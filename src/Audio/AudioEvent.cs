/*
 * Describes a sound event as an asset holding samples plus loop, fade and pitch settings. Play
 * creates an AudioPlayingEvent and hands it to the assigned playmode, which chooses a sample. That
 * sample then claims a free AudioManager channel for each of its clips, sets it up and registers
 * the channel with the playing event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MelriLor.Core;

namespace Audio
{
	public class AudioEvent : ScriptableObject
	{	
		[Tooltip("Determines whether event should be considered Music. The default action for playing music is to stop all other playing music.")]
		public bool IsMusic;
		
		[Tooltip("Event will automatically play next sample when finished. Note that this is different from looping clips, which loop within a single sample. Obviously if any of the samples have looping clips then the sample will never finish, so the event can't loop.")]
		public bool Loop;

		[Tooltip("If Fixed it cannot be replaced until it is finished.")]
		public bool IsFixed;
		
		public AudioEventPlaymode PlayMode;
		
		[Tooltip("Adjust volume when event starts.  Event will fade between each sample when looping.")]
		public AnimationCurve FadeIn;
		public bool DoFadeIn;
		
		[Tooltip("Adjust volume when event stops.  Event will fade between each sample when looping.")]
		public AnimationCurve FadeOut;
		public bool DoFadeOut;

		[Range(-1, 1)]
		[Tooltip("Pitch: This is multiplied with any event specific pitch")]
		public float RandomPitchMin;

		[Range(-1, 1)]
		[Tooltip("Pitch: This is multiplied with any event specific pitch")]
		public float RandomPitchMax;
		public bool DoRandomPitch;

		/// <summary>
		/// Playmodes index into this list in order, and each entry's Parameter is read as a weight,
		/// a repeat count or a match value depending on the playmode.
		/// </summary>
		public List<EventSample> Samples = new List<EventSample>();

		[Serializable]
		public class EventSample
		{
			[Tooltip("Sample to play")]
			public AudioSample Sample;
			
			[Range(0,2)]
			[Tooltip("Volume: This is multiplied against the individual clip volumes")]
			public float Volume = 1;
			
			[Range(0,2)]
			[Tooltip("Pitch: This is multiplied against the individual clip pitches")]
			public float Pitch = 1;
			
			[Tooltip("Set sample play order: <b>Random:</b> The weight with which this sample will be selected. <b>Sequential:</b> The number of times this sample will repeat before advancing to the next. <b>Parameter:</b> This sample will play if it matches the events current Parameter value.")]
			public int Parameter = 1;
			
			public void Play(AudioPlayingEvent audio)
			{
				// Set before any channel is claimed, so the playing event knows its sample even
				// when no channel is free.
				audio.SetPlayingSample( this );
				var audioManager = Singleton<AudioManager>.Instance;
				foreach( var clip in Sample.Clips )
				{
					var source = audioManager.FindFreeChannel( audio.IsMusic, clip.ChannelSelection );
					// A clip with no free channel is skipped; the other clips of the sample still
					// play.
					if (source != null)
					{
						source.Event = audio;
						source.PlayTime = 0;
				
						if (clip.Mixer != null)
							source.Source.outputAudioMixerGroup = clip.Mixer;
					
						source.Source.clip = clip.Clip;
						// Three volumes multiply, e.g. clip 0.5 × sample 2 × event 0.8 gives 0.8.
						source.Source.volume = clip.Volume * Volume * audio.Volume;
						source.Source.pitch = clip.Pitch * Pitch * audio.Pitch;
						source.Source.panStereo = audio.Pan;
						source.Source.loop = clip.Loop;

						if(audio.Event.DoRandomPitch)
						{
							// The min and max are offsets added to the computed pitch: pitch 1
							// with -0.1 and 0.2 picks a value from 0.9 to 1.2.
							source.Source.pitch = UnityEngine.Random.Range(source.Source.pitch + audio.Event.RandomPitchMin, source.Source.pitch + audio.Event.RandomPitchMax);
						}
				
						if (audio.IsMusic)
							source.Source.gameObject.GetComponent<BeatSynchronizer>().Play(clip.Delay);
						else
							source.Source.PlayDelayed(clip.Delay);
				
						audio.AddChannelClipPair(source, clip);
					}
				}
			}
		}
		
		public AudioPlayingEvent Play()
		{
			// An event with no samples gives null instead of a playing event.
			if (Samples.Count == 0)
			{
				return null;
			}
			var playing = new AudioPlayingEvent(this);
			
			// Without a playmode no sample is played, but the playing event is still returned.
			if (PlayMode != null)
				PlayMode.Play( playing );
			
			return playing;
		}

	}
}

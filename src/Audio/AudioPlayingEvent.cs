using System.Collections.Generic;
using UnityEngine;

namespace Audio
{
	/// <summary>
	/// One playing of an AudioEvent: the channels its current sample plays on, with the event's
	/// volume, pitch, pan and fades applied to them.
	/// </summary>
	public class AudioPlayingEvent : IPlayingAudioEvent
	{
		private class ChannelClip
		{
			public AudioManager.Channel Channel;
			public float BaseVolume;
			public float BasePitch;
		}

		private readonly List<ChannelClip> m_clips = new List<ChannelClip>();
		private AudioEvent.EventSample m_sample;
		private float m_volume = 1f;
		private float m_pitch = 1f;
		private float m_pan;
		private float m_playTime;
		private float m_fadeOutTime = -1f;
		private bool m_stopped;

		public AudioPlayingEvent(AudioEvent audioEvent)
		{
			Event = audioEvent;
		}

		public AudioEvent Event { get; private set; }

		public bool IsMusic
		{
			get { return Event.IsMusic; }
		}

		public float Volume
		{
			get { return m_volume; }
			set
			{
				m_volume = value;
				ApplyVolume();
			}
		}

		public float Pitch
		{
			get { return m_pitch; }
			set
			{
				m_pitch = value;
				foreach (ChannelClip clip in m_clips)
					clip.Channel.Source.pitch = clip.BasePitch * m_pitch;
			}
		}

		public float Pan
		{
			get { return m_pan; }
			set
			{
				m_pan = value;
				foreach (ChannelClip clip in m_clips)
					clip.Channel.Source.panStereo = m_pan;
			}
		}

		public bool IsPlaying
		{
			get { return m_clips.Count > 0; }
		}

		// Seconds since the current sample started.
		public float PlayTime
		{
			get { return m_playTime; }
		}

		public void SetPlayingSample(AudioEvent.EventSample sample)
		{
			m_sample = sample;
			m_playTime = 0f;
			m_fadeOutTime = -1f;
		}

		public void AddChannelClipPair(AudioManager.Channel channel, AudioSample.SampleClip clip)
		{
			RemoveChannel(channel);
			float sampleVolume = m_sample != null ? m_sample.Volume : 1f;
			float samplePitch = m_sample != null ? m_sample.Pitch : 1f;
			var pair = new ChannelClip
			{
				Channel = channel,
				BaseVolume = clip.Volume * sampleVolume,
				BasePitch = m_pitch != 0f ? channel.Source.pitch / m_pitch : clip.Pitch * samplePitch
			};
			m_clips.Add(pair);
			ApplyVolume(pair);
		}

		public void Play(bool restart)
		{
			if (restart)
				Restart();
			StopNow();
			m_stopped = false;
			if (Event.PlayMode != null)
				Event.PlayMode.Play(this);
		}

		public void Stop(bool immediate)
		{
			m_stopped = true;
			if (!immediate && Event.DoFadeOut && CurveLength(Event.FadeOut) > 0f && IsPlaying)
			{
				if (m_fadeOutTime < 0f)
					m_fadeOutTime = 0f;
				return;
			}
			StopNow();
		}

		// Starts the event's play order over (the first of a sequence, no sample to avoid repeating).
		public void Restart()
		{
			if (Event.PlayMode != null)
				Event.PlayMode.Restart();
		}

		internal void RemoveChannel(AudioManager.Channel channel)
		{
			m_clips.RemoveAll(clip => clip.Channel == channel);
		}

		// Advances the playing by a frame: fades, clips that have finished, the next sample of a looping event.
		internal void Update(float deltaTime)
		{
			m_playTime += deltaTime;
			if (m_fadeOutTime >= 0f)
			{
				m_fadeOutTime += deltaTime;
				if (m_fadeOutTime >= CurveLength(Event.FadeOut))
				{
					StopNow();
					return;
				}
			}

			for (int i = m_clips.Count - 1; i >= 0; --i)
			{
				ChannelClip pair = m_clips[i];
				pair.Channel.PlayTime += deltaTime;
				if (!pair.Channel.Source.isPlaying)
					Release(pair.Channel);
			}

			if (m_clips.Count == 0 && Event.Loop && !m_stopped && Event.PlayMode != null)
				Event.PlayMode.Play(this);

			ApplyVolume();
		}

		private void StopNow()
		{
			m_fadeOutTime = -1f;
			foreach (ChannelClip pair in m_clips.ToArray())
				Release(pair.Channel);
		}

		private static void Release(AudioManager.Channel channel)
		{
			channel.Source.Stop();
			channel.Event = null;
		}

		private void ApplyVolume()
		{
			foreach (ChannelClip pair in m_clips)
				ApplyVolume(pair);
		}

		private void ApplyVolume(ChannelClip pair)
		{
			float fade = 1f;
			if (Event.DoFadeIn && CurveLength(Event.FadeIn) > 0f)
				fade *= Event.FadeIn.Evaluate(m_playTime);
			if (m_fadeOutTime >= 0f)
				fade *= Event.FadeOut.Evaluate(m_fadeOutTime);

			pair.Channel.Source.volume = pair.BaseVolume * m_volume * fade;
			pair.Channel.Source.mute = AudioManager.Instance.IsMuted(IsMusic);
		}

		private static float CurveLength(AnimationCurve curve)
		{
			if (curve == null || curve.length == 0)
				return 0f;
			return curve.keys[curve.length - 1].time;
		}
	}
}

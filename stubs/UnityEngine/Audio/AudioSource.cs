// Stand-in for UnityEngine.AudioSource: keeps its settings and plays silently for the clip's length
// (scaled by pitch, in unscaled time), or until stopped when looping. As a device that shows what it plays, it prints
// the clip it starts (its asset path, and "muted" when muted) at the end of that frame, with the settings the frame left.
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		double m_startedAt = -1;
		double m_pausedAt = -1;

		[SerializeField] AudioClip m_audioClip;
		[SerializeField] AudioMixerGroup m_OutputAudioMixerGroup;
		[SerializeField] float m_Volume = 1f;
		[SerializeField] float m_Pitch = 1f;
		[SerializeField] float m_StereoPan;
		[SerializeField] bool m_Loop;
		[SerializeField] bool m_Mute;

		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
		public AudioMixerGroup outputAudioMixerGroup { get { return m_OutputAudioMixerGroup; } set { m_OutputAudioMixerGroup = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = Mathf.Clamp(value, -3f, 3f); } }
		public float panStereo { get { return m_StereoPan; } set { m_StereoPan = Mathf.Clamp(value, -1f, 1f); } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }

		public float time
		{
			get
			{
				if (m_startedAt < 0 || clip == null)
					return 0f;
				float t = (float)(Now - m_startedAt) * Mathf.Abs(pitch);
				if (t < 0f)
					return 0f;
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
		}

		public bool isPlaying
		{
			get
			{
				if (m_startedAt < 0 || m_pausedAt >= 0 || clip == null)
					return false;
				return loop || (Now - m_startedAt) * Mathf.Abs(pitch) < clip.length;
			}
		}

		double Now { get { return m_pausedAt >= 0 ? m_pausedAt : Time.unscaledTime; } }

		public void Play() { PlayDelayed(0f); }

		public void PlayDelayed(float delay)
		{
			m_startedAt = Time.unscaledTime + delay;
			m_pausedAt = -1;
			PlayerLoop.FrameEnded -= PrintPlaying;
			PlayerLoop.FrameEnded += PrintPlaying;
		}

		void PrintPlaying()
		{
			PlayerLoop.FrameEnded -= PrintPlaying;
			if (!m_destroyed && clip != null)
				Debug.Log("Plays " + (clip.m_resourcePath ?? clip.name) + (mute ? " (muted)" : ""));
		}

		public void Stop() { m_startedAt = m_pausedAt = -1; }

		public void Pause()
		{
			if (isPlaying)
				m_pausedAt = Time.unscaledTime;
		}

		public void UnPause()
		{
			if (m_pausedAt < 0)
				return;
			m_startedAt += Time.unscaledTime - m_pausedAt;
			m_pausedAt = -1;
		}
	}
}

using System.Collections.Generic;
using Audio;
using MelriLor.Core;
using UnityEngine;

/// <summary>
/// Plays the audio library's events, found by path ("SFX/UI/Button"), on a pool of AudioSource
/// channels below it: SFX channels of its own, and the music channels, which carry a BeatSynchronizer
/// (under the MusicSwitcher, whose BeatCounter counts their beats). Muting is kept in the game settings.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
	public class Channel
	{
		private AudioPlayingEvent m_event;

		public Channel(AudioSource source, bool isMusic)
		{
			Source = source;
			IsMusic = isMusic;
		}

		public AudioSource Source { get; private set; }
		public bool IsMusic { get; private set; }
		public float PlayTime { get; set; }
		public bool Paused { get; set; }

		public AudioPlayingEvent Event
		{
			get { return m_event; }
			set
			{
				if (m_event != null && m_event != value)
					m_event.RemoveChannel(this);
				m_event = value;
				Paused = false;
			}
		}
	}

	[SerializeField]
	private AudioLibrary m_library = null;
	[SerializeField]
	private int m_sfxChannelCount = 24;

	private readonly List<Channel> m_channels = new List<Channel>();
	private readonly Dictionary<string, AudioEvent> m_events = new Dictionary<string, AudioEvent>();
	private readonly Dictionary<string, AudioPlayingEvent> m_managed = new Dictionary<string, AudioPlayingEvent>();
	private MusicTrackSelector m_musicGroup;
	private MusicSwitcher m_musicSwitcher;

	public bool MuteSFX
	{
		get { return Profile.PlayerProfile.GameSettings.SFXDisabled; }
		set
		{
			if (value == MuteSFX)
				return;
			Profile.PlayerProfile.GameSettings.SFXDisabled = value;
			Profile.PlayerProfile.GameSettings.Save();
			ApplyVolumes();
		}
	}

	public bool MuteMusic
	{
		get { return Profile.PlayerProfile.GameSettings.MusicDisabled; }
		set
		{
			if (value == MuteMusic)
				return;
			Profile.PlayerProfile.GameSettings.MusicDisabled = value;
			Profile.PlayerProfile.GameSettings.Save();
			ApplyVolumes();
		}
	}

	public MusicTrackSelector MusicGroup
	{
		get { return m_musicGroup; }
	}

	public MusicSwitcher MusicSwitcher
	{
		get { return m_musicSwitcher; }
	}

	private void Awake()
	{
		m_musicGroup = GetComponentInChildren<MusicTrackSelector>();
		m_musicSwitcher = GetComponentInChildren<MusicSwitcher>();

		for (int i = 0; i < m_sfxChannelCount; ++i)
		{
			var channel = new GameObject("SFX Channel " + i);
			channel.transform.SetParent(transform, false);
			m_channels.Add(new Channel(channel.AddComponent<AudioSource>(), false));
		}

		foreach (BeatSynchronizer musicChannel in GetComponentsInChildren<BeatSynchronizer>())
			m_channels.Add(new Channel(musicChannel.GetComponent<AudioSource>(), true));

		if (m_library != null)
			IndexEvents(m_library.Events, null);
		else
			Log.Error("AudioManager: no audio library");
	}

	private void OnEnable()
	{
		PauseManager.PauseToggled += OnPauseToggled;
	}

	private void OnDisable()
	{
		PauseManager.PauseToggled -= OnPauseToggled;
	}

	private void Update()
	{
		var playing = new HashSet<AudioPlayingEvent>();
		foreach (Channel channel in m_channels)
		{
			if (channel.Event != null && !channel.Paused)
				playing.Add(channel.Event);
		}
		foreach (AudioPlayingEvent playingEvent in playing)
			playingEvent.Update(Time.unscaledDeltaTime);
	}

	public IPlayingAudioEvent PlaySFX(string path)
	{
		AudioEvent audioEvent = FindEvent(path);
		return audioEvent != null ? Play(audioEvent, false) : null;
	}

	public IPlayingAudioEvent PlayManagedSFX(string path)
	{
		return PlayManagedSFX(path, false);
	}

	// keepIfPlaying: if this path's event is still playing, leave it playing rather than start it again.
	public IPlayingAudioEvent PlayManagedSFX(string path, bool keepIfPlaying)
	{
		return PlayManaged(path, null, keepIfPlaying, false);
	}

	public IPlayingAudioEvent PlayManagedSFXWithParameter(string path, int parameter, bool keepIfPlaying)
	{
		return PlayManaged(path, parameter, keepIfPlaying, false);
	}

	// keepOtherMusic: play beside the music already playing instead of stopping it.
	public IPlayingAudioEvent PlayManagedMusicWithParameter(string path, int parameter, bool keepIfPlaying, bool keepOtherMusic)
	{
		return PlayManaged(path, parameter, keepIfPlaying, keepOtherMusic);
	}

	// immediate: stop at once instead of fading out.
	public void StopManagedSFX(string path, bool immediate)
	{
		AudioPlayingEvent playing;
		if (m_managed.TryGetValue(path, out playing))
			playing.Stop(immediate);
	}

	public void UnPauseAudio()
	{
		foreach (Channel channel in m_channels)
		{
			if (channel.Paused)
			{
				channel.Source.UnPause();
				channel.Paused = false;
			}
		}
	}

	public Channel FindFreeChannel(bool isMusic, AudioSample.ChannelSelectionMode selection)
	{
		Channel oldest = null;
		foreach (Channel channel in m_channels)
		{
			if (channel.IsMusic != isMusic)
				continue;
			if (channel.Event == null)
				return channel;
			if (!channel.Source.loop && (oldest == null || channel.PlayTime > oldest.PlayTime))
				oldest = channel;
		}

		if (selection == AudioSample.ChannelSelectionMode.StealOldest && oldest != null)
		{
			oldest.Source.Stop();
			return oldest;
		}
		return null;
	}

	public bool IsMuted(bool isMusic)
	{
		return isMusic ? MuteMusic : MuteSFX;
	}

	private IPlayingAudioEvent PlayManaged(string path, int? parameter, bool keepIfPlaying, bool keepOtherMusic)
	{
		AudioEvent audioEvent = FindEvent(path);
		if (audioEvent == null)
			return null;

		AudioPlayingEvent playing;
		if (m_managed.TryGetValue(path, out playing) && playing.IsPlaying)
		{
			bool sameParameter = parameter == null || audioEvent.PlayMode == null || audioEvent.PlayMode.GetParameter() == parameter.Value;
			if (audioEvent.IsFixed || keepIfPlaying && sameParameter)
				return playing;
			playing.Stop(true);
		}

		if (parameter.HasValue && audioEvent.PlayMode != null)
			audioEvent.PlayMode.SetParameter(parameter.Value);

		playing = Play(audioEvent, keepOtherMusic);
		if (playing != null)
			m_managed[path] = playing;
		return playing;
	}

	private AudioPlayingEvent Play(AudioEvent audioEvent, bool keepOtherMusic)
	{
		if (audioEvent.IsMusic && !keepOtherMusic)
		{
			foreach (Channel channel in m_channels)
			{
				if (channel.IsMusic && channel.Event != null)
					channel.Event.Stop(true);
			}
		}
		return audioEvent.Play();
	}

	private AudioEvent FindEvent(string path)
	{
		AudioEvent audioEvent;
		if (path == null || !m_events.TryGetValue(path, out audioEvent))
		{
			Log.Error("AudioManager: no audio event " + path);
			return null;
		}
		return audioEvent;
	}

	private void IndexEvents(AudioTreeNode node, string path)
	{
		foreach (AudioTreeNode child in node.Children)
		{
			string childPath = path == null ? child.Name : path + "/" + child.Name;
			if (child.Event != null)
				m_events[childPath] = child.Event;
			IndexEvents(child, childPath);
		}
	}

	private void ApplyVolumes()
	{
		foreach (Channel channel in m_channels)
		{
			if (channel.Event != null)
				channel.Event.Volume = channel.Event.Volume;
		}
	}

	private void OnPauseToggled(bool paused)
	{
		if (!paused)
		{
			UnPauseAudio();
			return;
		}
		foreach (Channel channel in m_channels)
		{
			if (!channel.IsMusic && channel.Event != null)
			{
				channel.Source.Pause();
				channel.Paused = true;
			}
		}
	}
}

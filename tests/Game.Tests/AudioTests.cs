using System;
using System.IO;
using Audio;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class AudioTests : IDisposable
{
	readonly AudioManager m_audio;

	public AudioTests()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "AudioTests-" + Guid.NewGuid().ToString("N"));
		m_audio = AudioScene.Build();
	}

	public void Dispose()
	{
		string dataPath = Application.persistentDataPath;
		PlayerLoop.Reset();
		if (Directory.Exists(dataPath))
			Directory.Delete(dataPath, true);
	}

	AudioSource FirstChannel
	{
		get { return m_audio.transform.Find("SFX Channel 0").GetComponent<AudioSource>(); }
	}

	// Plays an event by path and gives the name of the clip its sample put on a channel; the frame
	// after, the (blank) clip has ended and the channel is free again.
	string PlayedClip(string path)
	{
		m_audio.PlaySFX(path);
		string clip = FirstChannel.clip.name;
		PlayerLoop.Step();
		return clip;
	}

	[Fact]
	public void RandomPlaymodePicksSamplesByWeight()
	{
		AudioEvent impact = Resources.Load<AudioEvent>("Audio/Events/SFX/Impact/Impact");
		var playmode = (AudioEventRandomPlaymode)impact.PlayMode;
		impact.Samples[0].Parameter = 0;
		impact.Samples[1].Parameter = 4;
		impact.Samples[2].Parameter = 0;

		playmode.NoRepeats = false;
		for (int i = 0; i < 10; ++i)
			Assert.Equal("2", PlayedClip("SFX/Impact/Impact"));

		playmode.NoRepeats = true;
		Assert.Equal("3", PlayedClip("SFX/Impact/Impact"));
		Assert.Equal("2", PlayedClip("SFX/Impact/Impact"));
		Assert.Equal("3", PlayedClip("SFX/Impact/Impact"));
	}

	[Fact]
	public void SequentialPlaymodePlaysSamplesInOrderAndCycles()
	{
		AudioEvent coin = Resources.Load<AudioEvent>("Audio/Events/SFX/PickUp/CoinPickUp");
		coin.Samples[0].Parameter = 2;

		foreach (string expected in new[] { "1", "1", "2", "3", "4", "5", "1", "1", "2" })
			Assert.Equal(expected, PlayedClip("SFX/PickUp/CoinPickUp"));
	}

	[Fact]
	public void MutingSoundThroughAudioTogglesSilencesSfxAndIsKeptInTheSettings()
	{
		m_audio.PlayManagedSFX("SFX/UI/HarddriveLoop", true);
		AudioSource loop = FirstChannel;
		Assert.True(loop.isPlaying);
		Assert.False(loop.mute);

		var go = new GameObject("AudioToggles");
		go.SetActive(false);
		AudioToggles toggles = go.AddComponent<AudioToggles>();
		toggles.MusicOnButton = new GameObject("MusicOn");
		toggles.MusicOffButton = new GameObject("MusicOff");
		toggles.SoundOnButton = new GameObject("SoundOn");
		toggles.SoundOffButton = new GameObject("SoundOff");
		toggles.OnText = new UnityEngine.UI.Text[0];
		toggles.OffText = new UnityEngine.UI.Text[0];
		go.SetActive(true);

		toggles.ToggleSound();
		PlayerLoop.Step();

		Assert.True(m_audio.MuteSFX);
		Assert.True(loop.mute);
		Assert.True(toggles.SoundOffButton.activeSelf);
		Assert.False(toggles.SoundOnButton.activeSelf);
		Assert.True(Profile.PlayerProfile.GameSettings.SFXDisabled);

		var saved = new Profile.ProfileGameSettings();
		saved.Load();
		Assert.True(saved.SFXDisabled);
		Assert.False(saved.MusicDisabled);

		toggles.ToggleSound();
		Assert.False(loop.mute);
	}

	[Fact]
	public void ManagedLoopingSfxPlaysUntilStopManagedSFX()
	{
		IPlayingAudioEvent loop = m_audio.PlayManagedSFX("SFX/UI/HarddriveLoop", true);
		PlayerLoop.Run(1f);

		Assert.True(loop.IsPlaying);
		Assert.Same(loop, m_audio.PlayManagedSFX("SFX/UI/HarddriveLoop", true));

		m_audio.StopManagedSFX("SFX/UI/HarddriveLoop", false);

		Assert.False(loop.IsPlaying);
		Assert.False(FirstChannel.isPlaying);
	}

	[Fact]
	public void MusicSwitchesToTheQueuedSubTrackOnTheBeat()
	{
		AudioSource music = m_audio.MusicSwitcher.GetComponentInChildren<AudioSource>();
		m_audio.MusicGroup.SetDefaultTrack();
		m_audio.MusicGroup.SetMenuMusicSubTrack();
		Assert.Equal("Menu", music.clip.name);

		m_audio.MusicGroup.SetRunSubTrack();
		PlayerLoop.Run(1f);
		Assert.Equal("Menu", music.clip.name);

		// After the switcher's half-second start, four beats at the track's 120 bpm.
		PlayerLoop.Run(1.6f);
		Assert.Equal("Run", music.clip.name);
		Assert.True(music.isPlaying);
	}
}

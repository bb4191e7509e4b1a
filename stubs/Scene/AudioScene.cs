// Stand-in for the audio part of the game's Unity scene (the scene file is not in the repo): the AudioManager's object
// with its MusicTrackSelector, and below it the MusicSwitcher, wired to the BeatObserver and BeatCounter beside it,
// over the music channel (an AudioSource with its BeatSynchronizer); scene values from Resources/Scene/Audio/<Component>.json.
// The console start and the tests both call it.
using System.Reflection;
using UnityEngine;

public static class AudioScene
{
	// Builds the audio objects and sets them active (AudioManager wakes and makes its SFX channels).
	public static AudioManager Build()
	{
		GameObject root = new GameObject("AudioManager");
		root.SetActive(false);

		GameObject switcher = Child(root, "MusicSwitcher");
		GameObject channel = Child(switcher, "Music Channel");
		channel.AddComponent<AudioSource>();
		channel.AddComponent<BeatSynchronizer>();

		MusicSwitcher musicSwitcher = switcher.AddComponent<MusicSwitcher>();
		Set(musicSwitcher, "m_beatObserver", switcher.AddComponent<BeatObserver>());
		Set(musicSwitcher, "m_beatCounter", switcher.AddComponent<BeatCounter>());

		Values(root.AddComponent<MusicTrackSelector>());
		AudioManager audio = Values(root.AddComponent<AudioManager>());
		root.SetActive(true);
		return audio;
	}

	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Values<T>(T component) where T : Component
	{
		TextAsset values = Resources.Load<TextAsset>("Scene/Audio/" + typeof(T).Name);
		if (values != null)
			JsonUtility.FromJsonOverwrite(values.text, component);
		return component;
	}

	static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}

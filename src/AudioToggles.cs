/*
 * Keeps two pairs of on/off buttons in step with the shared AudioManager mute flags for music and
 * sound effects. OnEnable reads both flags and calls the matching set method, so the buttons show
 * the current state each time the object appears. Every toggle and set method writes the flag
 * first and then activates exactly one button of its pair, with the on button shown when the flag
 * is false.
 */
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

public class AudioToggles : MonoBehaviour
{
    public GameObject MusicOnButton;
    public GameObject MusicOffButton;
    public GameObject SoundOnButton;
    public GameObject SoundOffButton;

    public Text[] OnText;
    public Text[] OffText;

    [Header("Localisation")]
    public string OnKey;
    public string OffKey;

    void Awake()
    {
        // Every label in each array gets the same localised string.
        foreach(Text t in OnText)
            t.text = UILocalise.GetLocalizedString(OnKey);

        foreach(Text t in OffText)
            t.text = UILocalise.GetLocalizedString(OffKey);
    }

    /// <summary>
    /// Called when this game object becomes active
    /// </summary>
    private void OnEnable()
    {
        // The set methods also write the flag back to the value it already holds, so the only
        // visible effect here is the button swap.
        if (Singleton<AudioManager>.Instance.MuteMusic)
        {
            ToggleMusicOff();
        }
        else
        {
            ToggleMusicOn();
        }

        if (Singleton<AudioManager>.Instance.MuteSFX)
        {
            ToggleSoundOff();
        }
        else
        {
            ToggleSoundOn();
        }
    }

    /// <summary>
    /// Toggles the music.
    /// </summary>
    public void ToggleMusic()
    {
        // The flag is inverted first, so both SetActive calls read the new value: if music was
        // muted, MuteMusic becomes false, the on button is shown and the off button hidden.
        Singleton<AudioManager>.Instance.MuteMusic = !Singleton<AudioManager>.Instance.MuteMusic;

        MusicOnButton.SetActive(!Singleton<AudioManager>.Instance.MuteMusic);
        MusicOffButton.SetActive(Singleton<AudioManager>.Instance.MuteMusic);
    }

    /// <summary>
    /// Toggles the music off.
    /// </summary>
    public void ToggleMusicOff()
    {
        Singleton<AudioManager>.Instance.MuteMusic = true;
        MusicOnButton.SetActive(false);
        MusicOffButton.SetActive(true);
    }

    /// <summary>
    /// Toggles the music on.
    /// </summary>
    public void ToggleMusicOn()
    {
        Singleton<AudioManager>.Instance.MuteMusic = false;
        MusicOnButton.SetActive(true);
        MusicOffButton.SetActive(false);
    }

    /// <summary>
    /// Toggles the sound.
    /// </summary>
    public void ToggleSound()
    {
        Singleton<AudioManager>.Instance.MuteSFX = !Singleton<AudioManager>.Instance.MuteSFX;

        SoundOnButton.SetActive(!Singleton<AudioManager>.Instance.MuteSFX);
        SoundOffButton.SetActive(Singleton<AudioManager>.Instance.MuteSFX);
    }

    /// <summary>
    /// Toggles the sound off.
    /// </summary>
    public void ToggleSoundOff()
    {
        Singleton<AudioManager>.Instance.MuteSFX = true;
        SoundOnButton.SetActive(false);
        SoundOffButton.SetActive(true);
    }

    /// <summary>
    /// Toggles the sound on.
    /// </summary>
    public void ToggleSoundOn()
    {
        Singleton<AudioManager>.Instance.MuteSFX = false;
        SoundOnButton.SetActive(true);
        SoundOffButton.SetActive(false);
    }
}

/*
 * Puts screen recording behind the profile's recording setting. Each public action returns early
 * while that setting is off, and ToggleRecordingEnabled writes it. ReplayKitAvailable returns
 * false, so ReplayKitEnabled is false whatever the setting holds. The preview callbacks set
 * PreviewAvailable, and finishing a preview discards it.
 */
using MelriLor.Core;
using UnityEngine;
using Profile;

public class ScreenRecorder : Singleton<ScreenRecorder> {

    public bool PreviewAvailable;

    public bool m_recordingEnabled = false;
    
	// Use this for initialization
	void Start ()
	{
    }

    private void OnDestroy()
    {
    }

    public void StartRecording()
    {
        if (!PlayerProfile.GameSettings.ReplayKitEnabled)
            return;

    }

    public void StopRecording()
    {
        if (!PlayerProfile.GameSettings.ReplayKitEnabled)
            return;

    }

    public void DisplayRecording()
    {
        if (!PlayerProfile.GameSettings.ReplayKitEnabled)
            return;
    }

    /// <summary>
    /// PreviewAvailable is cleared only while the setting is on; with the setting off, the flag
    /// keeps its value.
    /// </summary>
    public void DiscardRecording()
    {
        if (!PlayerProfile.GameSettings.ReplayKitEnabled)
            return;

        PreviewAvailable = false;
    }

    public void ToggleRecordingEnabled(bool enabled)
    {
        PlayerProfile.GameSettings.ReplayKitEnabled = enabled;
    }

    public bool ReplayKitAvailable()
    {
        return false;
    }

    public bool ReplayKitEnabled()
    {
        if (!ReplayKitAvailable())
        {
            return false;
        }

        if (!PlayerProfile.GameSettings.ReplayKitEnabled) 
        {
            return false;
        }

        return true;
    }

    private void OnStartRecordingError()
    {
    }

    private void OnStopRecordingError()
    { 
    }

    private void OnPreviewAvailable()
    {
        PreviewAvailable = true;
    }

    private void OnPreviewFinished()
    {
        DiscardRecording();
    }
}

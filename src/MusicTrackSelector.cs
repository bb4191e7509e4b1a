/*
 * Chooses which music track group is current and asks the music switcher for sub-tracks by name.
 * Groups come from the MusicTrackPaths array and are stepped through in a cycle, and the
 * TrackOrder values are the sub-track numbers passed on. SetDefaultTrack selects the first group;
 * a group must be selected before CurrentGroup or SetMenuMusicSubTrack is used, because the index
 * starts at −1.
 */
using System;
using UnityEngine;

public class MusicTrackSelector : MonoBehaviour
{
    [Serializable]
    public class MusicTrack
    {
        public string Path;
        public int BPM;
    }

    /// <summary>
    /// Menu through Outro map to sub-track numbers 0 to 4.
    /// </summary>
    public enum TrackOrder
    {
        Menu = 0,
        Run,
        Danger,
        Finale,
        Outro
    }

    public MusicTrackSelector.MusicTrack[] MusicTrackPaths;

    /// <summary>
    /// Reading this while the index is still −1, or with an empty array, throws.
    /// </summary>
    public string CurrentGroup
    {
        get
        {
            return MusicTrackPaths[m_currentGroupIndex].Path;
        }
    }

    public int CurrentTrackIndex
    {
        get
        {
            return m_currentTrack;
        }
    }

    private int m_currentGroupIndex = -1;
    private int m_currentTrack = -1;

    private int MaxTrackIndex
    { 
        get
        {
            return 4;
        }
    }

    public void SetDefaultTrack()
    {
        // Setting −1 first makes IncrementTrack land on index 0.
        m_currentGroupIndex = -1;
        IncrementTrack();
    }

    public void IncrementTrack()
    {
        m_currentGroupIndex++;
        // Wraps past the end: with three groups, index 2 steps to 3 and returns to 0.
        if (m_currentGroupIndex >= MusicTrackPaths.Length)
        {
            m_currentGroupIndex = 0;
        }

        m_currentTrack = 0;
    }

    public void SetMenuMusicSubTrack()
    {
        // QueueTrackChange already requests sub-track 0, the same number as Menu, so the next call
        // asks for it a second time.
        AudioManager.Instance.MusicSwitcher.QueueTrackChange(MusicTrackPaths[m_currentGroupIndex]);
        AudioManager.Instance.MusicSwitcher.QueueSubTrackChange((int)TrackOrder.Menu);
    }

    public void SetRunSubTrack()
    {
        AudioManager.Instance.MusicSwitcher.QueueSubTrackChange((int)TrackOrder.Run);
    }

    public void ReturnToRunSubTrack()
    {
        AudioManager.Instance.MusicSwitcher.QueueSubTrackChange((int)TrackOrder.Run);
    }

    public void SetDangerSubTrack()
    {
        AudioManager.Instance.MusicSwitcher.QueueSubTrackChange((int)TrackOrder.Danger);
    }

    public void SetFinaleSubTrack()
    {
        AudioManager.Instance.MusicSwitcher.QueueSubTrackChange((int)TrackOrder.Finale);
    }

    public void SetOutroSubTrack()
    {
        AudioManager.Instance.MusicSwitcher.QueueSubTrackChange((int)TrackOrder.Outro);
    }


    private void DecrementTrack()
    {
        m_currentGroupIndex--;
        if (m_currentGroupIndex < 0)
        {
            // Wraps below zero to the last group: with three groups, index 0 steps to 2.
            m_currentGroupIndex = MusicTrackPaths.Length - 1;
        }

        m_currentTrack = 0;
    }

    private void IncrementSubTrack()
    {
        m_currentTrack++;
        // MaxTrackIndex is 4, so the sub-track index cycles through 0 to 3, and 3 steps back to 0.
        if(m_currentTrack >= MaxTrackIndex)
        {
            m_currentTrack = 0;
        }
    }

    private void DecrementSubTrack()
    {
        m_currentTrack--;
        if(m_currentTrack < 0)
        {
            // From 0 this wraps to 3.
            m_currentTrack = MaxTrackIndex-1;
        }
    }
}

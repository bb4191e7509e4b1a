/*
 * Switches the music between sub-tracks of the current track in time with the beat. Callers queue
 * a change; Update waits out a half-second start delay, then counts updates on which the beat
 * observer's mask contains the chosen beat type, and once at least four have been counted it plays
 * the pending sub-track through the audio manager, raises OnMusicSwitched and clears the mask. The
 * very first sub-track request plays at once instead of waiting for the beat.
 */
using UnityEngine;

public class MusicSwitcher : MonoBehaviour
{
    public delegate void MusicSwitched();
    /// <summary>
    /// The event is static, so subscribers hear switches made by any instance.
    /// </summary>
    public static event MusicSwitched OnMusicSwitched;

    [SerializeField]
    private BeatObserver m_beatObserver;
    [SerializeField]
    private BeatCounter m_beatCounter;

    public bool ShowDebugCube;
    public SynchronizerData.BeatType SwitchOnBeatType = SynchronizerData.BeatType.DownBeat;

    private int m_beatCount;
    private int m_nextSubTrack = -1;
    private int m_currentSubTrack = -1;
    private string m_musicPath = string.Empty;
    private bool m_isFirstTrack = true;
    private float m_startDelay = 0.5f;
    private GameObject m_debugCube;

    // Change the track on the next requested beat change
    private void Update()
    {
        if (m_startDelay > 0f)
        {
            m_startDelay -= Time.deltaTime;
            return;
        }

        // The count keeps rising while nothing is queued, so a change queued after four or more
        // matching beats plays on the very next one.
        if ((m_beatObserver.beatMask & SwitchOnBeatType) == SwitchOnBeatType)
        {
            m_beatCount++;
            // A value of −1 marks that no sub-track is waiting.
            if (m_nextSubTrack != -1 && m_beatCount >= 4)
            {
                AudioManager.Instance.PlayManagedMusicWithParameter(m_musicPath, m_nextSubTrack, true, false);
                m_currentSubTrack = m_nextSubTrack;
                m_nextSubTrack = -1;
                m_beatCount = 0;

                if (OnMusicSwitched != null)
                {
                    OnMusicSwitched();
                }

                // Clearing the mask stops the same beat from being counted again on the next
                // update.
                m_beatObserver.beatMask = SynchronizerData.BeatType.None;
            }
        }
    }

    public void QueueTrackChange(MusicTrackSelector.MusicTrack track)
    {
        // Resets the current sub-track and, when a BeatSynchronizer child exists, sets its tempo
        // to the track's BPM before queueing sub-track 0.
        m_musicPath = track.Path;
        m_currentSubTrack = -1;
        BeatSynchronizer synchroniser = GetComponentInChildren<BeatSynchronizer>();
        if (synchroniser != null)
        {
            synchroniser.bpm = track.BPM;
        }
        QueueSubTrackChange(0);
    }

    public void QueueSubTrackChange(int param)
    {
        // Only the first request ever plays immediately; each later one waits in m_nextSubTrack,
        // and a newer request replaces an older one that has not played yet.
        if (m_isFirstTrack)
        {
            m_isFirstTrack = false;
            m_currentSubTrack = param;
            AudioManager.Instance.PlayManagedMusicWithParameter(m_musicPath, param, true, false);
        }
        else
        {
            m_nextSubTrack = param;
        }
    }

    /// <summary>
    /// Shows a collider-less cube just ahead of the ship that jumps to 1.5 scale on each matching
    /// beat and shrinks back to 1 at 5 units a second; turning the flag off hides it.
    /// </summary>
    private void UpdateDebugCube()
    {
        // Debug cube!
        if (ShowDebugCube)
        {
            if (m_debugCube == null)
            {
                m_debugCube = GameObject.CreatePrimitive(PrimitiveType.Cube);
                Destroy(m_debugCube.GetComponent<Collider>());
            }

            if (!m_debugCube.activeInHierarchy)
            {
                m_debugCube.SetActive(true);
            }

            m_debugCube.transform.position = Ship.Instance.BodyTransform.position + Vector3.up * 1f + Vector3.forward * 1.5f;
            m_debugCube.transform.rotation = Ship.Instance.BodyTransform.rotation;

            if ((m_beatObserver.beatMask & SwitchOnBeatType) == SwitchOnBeatType)
            {
                m_debugCube.transform.localScale = Vector3.one * 1.5f;
                // Clears the same observer mask that Update reads.
                m_beatObserver.beatMask = SynchronizerData.BeatType.None;
            }
            else
            {
                m_debugCube.transform.localScale = Vector3.MoveTowards(m_debugCube.transform.localScale, Vector3.one, Time.deltaTime * 5f);
            }
        }
        else if (m_debugCube != null && m_debugCube.activeInHierarchy)
        {
            m_debugCube.SetActive(false);
        }
    }
}

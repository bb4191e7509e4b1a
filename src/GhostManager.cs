using System.IO;
using UnityEngine;
using MelriLor.Core;

/// <summary>
/// Records the player's run (the ship's position every sample period) and plays the best run on this map seed
/// beside it as a ghost. A new best is saved when the run ends.
/// </summary>
public class GhostManager : MonoBehaviour
{
    private const string BestReplayFile = "ghost_best.txt";
    private const string LastReplayFile = "ghost_last.txt";

    [SerializeField]
    private float m_samplePeriod = 0.1f;

    [SerializeField]
    [Tooltip("Largest replay kept on disk, in bytes.")]
    private int m_maxReplaySize = 64 * 1024;

    [SerializeField]
    private GameObject m_ghostPrefab;

    [SerializeField]
    [Tooltip("The ship follows the best replay instead of the player's input.")]
    private bool m_debugGhostReviewMode;

    private GhostReplay m_recording;
    private GhostReplay m_best;
    private Ghost m_ghost;
    private bool m_recordingRun;
    private float m_runTime;
    private float m_sampleTimer;
    private Vector3 m_originShift;

    // How far this run's origin moves (LevelGenerator, at each section) have moved everything back: a recorded position
    // adds it, so runs compare by the real distance; the ghost takes it off again.
    public Vector3 OriginShift
    {
        get { return m_originShift; }
    }

    public bool DebugGhostReviewMode
    {
        get { return m_debugGhostReviewMode; }
    }

    public GhostReplay DebugGhostReviewReplay
    {
        get { return m_best != null ? m_best : LoadReplay(BestReplayFile); }
    }

    public void Reset()
    {
        m_recordingRun = false;
        m_recording = null;
        m_runTime = 0f;
        m_originShift = Vector3.zero;
        if (m_ghost != null)
        {
            Destroy(m_ghost.gameObject);
            m_ghost = null;
        }
    }

    public void StartRun()
    {
        Reset();
        if (m_debugGhostReviewMode)
        {
            return;
        }

        m_recording = new GhostReplay();
        m_recording.Start(m_samplePeriod);

        m_best = LoadReplay(BestReplayFile);
        if (m_best != null && m_best.m_mapSeed != Singleton<MapSeedManager>.Instance.Seed)
        {
            m_best = null;
        }

        if (m_best != null && m_ghostPrefab != null)
        {
            GameObject ghost = Instantiate(m_ghostPrefab, transform);
            m_ghost = ghost.GetComponent<Ghost>();
            if (m_ghost == null)
            {
                m_ghost = ghost.AddComponent<Ghost>();
            }
        }
        ResumeRun();
    }

    // A retry starts again from the start of the section: the recording goes back to the time the section began.
    public void ResetForRetry()
    {
        if (m_recording == null)
        {
            return;
        }

        m_runTime = Game.Instance.RunStatTracker.AccumRunDuration;
        m_recording.m_replayEntries.RemoveAll(entry => entry.timeStamp > m_runTime);
    }

    public void ResumeRun()
    {
        m_recordingRun = m_recording != null;
        if (m_recordingRun)
        {
            Sample();
        }
        if (m_ghost != null)
        {
            m_ghost.enabled = true;
            m_ghost.SetReplay(m_best, m_runTime, false);
        }
    }

    public void OnCrash()
    {
        if (m_recordingRun)
        {
            Sample();
        }
        m_recordingRun = false;
        if (m_ghost != null)
        {
            m_ghost.enabled = false;
        }
    }

    // The run just ended is kept as the last one; as the best one too when it beat the best distance.
    public void SaveReplays(bool newHighscore)
    {
        if (m_recording == null || m_recording.m_replayEntries.Count < 2)
        {
            return;
        }

        GhostReplay replay = m_recording.Clone();
        replay.ResizeToFit(m_maxReplaySize);
        replay.SaveToDisk(ReplayPath(LastReplayFile));
        if (newHighscore || m_best == null)
        {
            replay.SaveToDisk(ReplayPath(BestReplayFile));
            m_best = replay;
        }
    }

    private void Awake()
    {
        GameEventManager.Instance.LevelOriginMoved += OnOriginMoved;
    }

    private void OnDestroy()
    {
        GameEventManager.Instance.LevelOriginMoved -= OnOriginMoved;
    }

    private void OnOriginMoved(Vector3 offset)
    {
        m_originShift += offset;
    }

    private void Update()
    {
        if (!m_recordingRun)
        {
            return;
        }

        m_runTime += Time.deltaTime;
        m_sampleTimer -= Time.deltaTime;
        if (m_sampleTimer <= 0f)
        {
            Sample();
        }
    }

    private void Sample()
    {
        m_sampleTimer = m_samplePeriod;
        GhostReplay.ReplayEntry entry = new GhostReplay.ReplayEntry();
        entry.position = Ship.Instance.BodyTransform.position + m_originShift;
        entry.timeStamp = m_runTime;
        m_recording.AddEntry(entry);
    }

    private static string ReplayPath(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    private static GhostReplay LoadReplay(string file)
    {
        string path = ReplayPath(file);
        if (!File.Exists(path))
        {
            return null;
        }

        GhostReplay replay = new GhostReplay();
        return replay.LoadFromDisk(path) ? replay : null;
    }
}

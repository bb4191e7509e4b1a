using UnityEngine;

/// <summary>
/// Moves its object along a recorded run: the best run's ghost beside the player, or the player's own ship when a
/// replay is reviewed; placed relative to this run's origin moves.
/// </summary>
public class Ghost : MonoBehaviour
{
    private GhostReplay m_replay;
    private float m_time;
    private bool m_loop;

    public void SetReplay(GhostReplay replay, float startTime, bool loop)
    {
        m_replay = replay;
        m_time = startTime;
        m_loop = loop;
        UpdatePosition();
    }

    private void Update()
    {
        if (!HasEntries())
        {
            return;
        }

        m_time += Time.deltaTime;
        if (m_time >= EndTime())
        {
            if (!m_loop)
            {
                enabled = false;
                return;
            }
            m_time = 0f;
        }
        UpdatePosition();
    }

    private void UpdatePosition()
    {
        if (HasEntries() && m_time < EndTime())
        {
            transform.position = m_replay.GetPositionAtTime(m_time) - Game.Instance.GhostManager.OriginShift;
        }
    }

    private bool HasEntries()
    {
        return m_replay != null && m_replay.m_replayEntries != null && m_replay.m_replayEntries.Count > 0;
    }

    private float EndTime()
    {
        return m_replay.m_replayEntries[m_replay.m_replayEntries.Count - 1].timeStamp;
    }
}

/*
 * Places distance markers for the current track section as children of this object: one for the
 * section end, one for the player's best distance, one for the previous run's distance, and one
 * for another player's leaderboard score. Section bounds are kept as absolute distances along the
 * run, and each marker's local z is its absolute distance minus the section start. Each
 * EnteredSection event clears every marker, moves the section window forward by the old length,
 * and then places markers again. A RunRetry event re-enters a section of the same length. Reset
 * reloads record distances from the player profile and clears the per-run placed flags.
 */
using UnityEngine;
using MelriLor.Core;
using MelriLor.PCubed.Services;
using MelriLor.PCubed;

public class MarkerManager : MonoBehaviour 
{
    public GameObject m_sectionEndMarkerPrefab = null;
    public GameObject m_greatestDistanceTraveledMarkerPrefab = null;
    public GameObject m_previousDistanceTraveledMarkerPrefab = null;
    public GameObject m_otherPlayerDistanceTraveledMarkerPrefab = null;

    /// <summary>
    /// Absolute bounds of the section the player is in, with end equal to start plus length; all
    /// three are 0 after a non-retry Reset.
    /// </summary>
    private float m_currentSectionStart = 0f;
    private float m_currentSectionEnd = 0f;
    private float m_currentSectionLength = 0f;

    private GameObject m_sectionEndMarker = null;
    private GameObject m_greatestDistanceMarker = null;
    private GameObject m_previousDistanceMarker = null;
    private GameObject m_otherPlayerDistanceMarker = null;

    /// <summary>
    /// Once set, the matching record marker is not tried again in later sections until Reset clears
    /// the flag.
    /// </summary>
    private bool m_placedGreatestDistanceMarker = false;
    private bool m_placedPreviousDistanceMarker = false;
    private bool m_placedOtherPlayerDistanceMarker = false;

    private float m_greatestDistancePosition = 0;
    /// <summary>
    /// Added to the section length to give the section end marker's local z, so with a length of
    /// 5000 the marker sits at z 4250.
    /// </summary>
    private const float m_sectionEndMarkerOffsetZ = -750;

    private float m_previousDistancePosition = 0;

    /// <summary>
    /// A leaderboard score is skipped as a candidate when it lies within this distance of a placed
    /// best or previous marker, measured inclusively.
    /// </summary>
    const float MinMarkerSeparation = 200;

    void Start()
    {
        GameEventManager.Instance.EnteredSection += OnEnteredSection;
        GameEventManager.Instance.RunRetry += OnRunRetry;

        // Starts with a non-retry Reset, so the first EnteredSection begins the window at 0.
        Reset();
    }

    private void ClearMarkers()
    {
        if(m_sectionEndMarker != null)
        {
            Destroy(m_sectionEndMarker);
            m_sectionEndMarker = null;
        }
        if(m_greatestDistanceMarker != null)
        {
            Destroy(m_greatestDistanceMarker);
            m_greatestDistanceMarker = null;
        }
        if(m_previousDistanceMarker != null)
        {
            Destroy(m_previousDistanceMarker);
            m_previousDistanceMarker = null;
        }
        if(m_otherPlayerDistanceMarker != null)
        {
            Destroy(m_otherPlayerDistanceMarker);
            m_otherPlayerDistanceMarker = null;
        }

        // The delegate is null when nothing is subscribed, and invoking it then would throw a
        // NullReferenceException.
        if(GameEventManager.Instance.MarkersRemoved != null)
        {
            GameEventManager.Instance.MarkersRemoved();
        }
    }

    public void Reset(bool isRetry = false)
    {
        // Moves the start back one length so that the next advance in OnEnteredSection lands on
        // the same section again: with start 5000 and length 5000, this gives start 0, and
        // re-entering with 5000 gives start 5000 and end 10000 again.
        if (isRetry)
        {
            m_currentSectionStart -= m_currentSectionLength;
            m_currentSectionEnd = m_currentSectionStart + m_currentSectionLength;
        }
        else
        {
            m_currentSectionLength = 0f;
            m_currentSectionStart = 0f;
            m_currentSectionEnd = 0f;
        }
        
        m_placedGreatestDistanceMarker = false;
        m_placedPreviousDistanceMarker = false;
        m_placedOtherPlayerDistanceMarker = false;

        m_greatestDistancePosition = 0;
        // Record distances are read fresh from the profile each time, so markers reflect
        // statistics saved after the last run.
        m_previousDistancePosition = Profile.PlayerProfile.GameStatistics.PreviousDistance;
        m_greatestDistancePosition = Profile.PlayerProfile.GameStatistics.GreatestDistance;

        ClearMarkers();
    }

    private void OnEnteredSection(float length)
    {
        // Clearing first means only the new section's markers exist, and it nulls the fields that
        // the separation checks below rely on.
        ClearMarkers();

        // Advances by the previous length before that length is replaced. On the first entry after
        // a full Reset this gives 0 + 0 = 0, so the first section spans 0 to length.
        m_currentSectionStart += m_currentSectionLength;
        m_currentSectionLength = length;
        m_currentSectionEnd = m_currentSectionStart + m_currentSectionLength;

        PlaceSectionEndMarker();
        if(!m_placedGreatestDistanceMarker)
        {
            TryPlaceDistanceRecordMarker();
        }
        if(!m_placedPreviousDistanceMarker)
        {
            TryPlaceDeathRecordMarker();
        }
        
    }

    /// <summary>
    /// Re-enters with the stored length, which relies on Reset(true) having stepped the start back
    /// so the same window is rebuilt.
    /// </summary>
    private void OnRunRetry()
    {
        OnEnteredSection(m_currentSectionLength);
    }

    private void PlaceSectionEndMarker()
    {
        Vector3 position = Vector3.zero;
        // End minus start equals the section length, so the marker's z is local to the section
        // start and does not depend on how far the run has gone.
        position.z = m_currentSectionEnd - m_currentSectionStart + m_sectionEndMarkerOffsetZ;

        m_sectionEndMarker = Object.Instantiate(m_sectionEndMarkerPrefab, position, Quaternion.identity);
        // Parenting lets the marker move with this object and lets ClearMarkers remove it later.
        m_sectionEndMarker.transform.parent = transform;
    }

    private void TryPlaceDistanceRecordMarker()
    {
        // A distance of zero or less means no record exists, so no marker is placed.
        if(m_greatestDistancePosition <= 0f)
        { return; }

        // The range test is inclusive at both ends, so a record exactly at a boundary is placed in
        // whichever section is entered first, and the flag then blocks placing it again.
        if(m_greatestDistancePosition < m_currentSectionStart || m_greatestDistancePosition > m_currentSectionEnd)
        {
            return;
        }

        Vector3 position = Vector3.zero;
        // Converts the absolute distance to section-local z: a best of 7300 with the section
        // starting at 5000 gives z 2300.
        position.z = m_greatestDistancePosition - m_currentSectionStart;
        
        m_greatestDistanceMarker = Object.Instantiate(m_greatestDistanceTraveledMarkerPrefab, position, Quaternion.identity);
        m_greatestDistanceMarker.transform.parent = transform;

        BestDistanceMarker bestDistanceMarker = m_greatestDistanceMarker.GetComponent<BestDistanceMarker>();
        // The cast truncates the value, so 7300.9 is shown as 7300.
        bestDistanceMarker.DisplayDistance = (int)m_greatestDistancePosition;

        m_placedGreatestDistanceMarker = true;
    }

    private void TryPlaceDeathRecordMarker()
    {
        if(m_previousDistancePosition <= 0f)
        { return; }

        // A previous distance equal to the best is skipped, so two markers are not stacked at the
        // same spot.
        if(m_previousDistancePosition == m_greatestDistancePosition)
        {
            return;
        }

        if(m_previousDistancePosition < m_currentSectionStart || m_previousDistancePosition > m_currentSectionEnd)
        {
            return;
        }

        Vector3 position = Vector3.zero;
        position.z = m_previousDistancePosition - m_currentSectionStart;

        m_previousDistanceMarker = Object.Instantiate(m_previousDistanceTraveledMarkerPrefab, position, Quaternion.identity);
        m_previousDistanceMarker.transform.parent = transform;


        LastDeathMarker lastDeathMarker = m_previousDistanceMarker.GetComponent<LastDeathMarker>();
        lastDeathMarker.DisplayDistance = (int)m_previousDistancePosition;

        m_placedPreviousDistanceMarker = true;
    }

    private void TryPlaceOtherPlayerRecordMarker()
    {
        
        LeaderboardManager leaderboardManager = Singleton<LeaderboardManager>.Instance;

        // Each early return leaves m_placedOtherPlayerDistanceMarker unchanged and places no
        // marker.
        if(!leaderboardManager.HasValidLeaderboard)
        {
            return;
        }

        System.Collections.Generic.IList<LeaderboardScore> scores = leaderboardManager.AllLeaderboardScores;
        if(scores == null || scores.Count == 0)
        {
            return;
        }

        System.Collections.Generic.List<LeaderboardScore> cullList = new System.Collections.Generic.List<LeaderboardScore>();

        User localUser = CoreObjectManager.ServiceManager.GetService<UserService>().CurrentUser;

        foreach (LeaderboardScore score in scores)
        {
            // The local user's own scores are excluded by matching the score's UserID against the
            // current user's PCubedID.
            if(score.UserID == localUser.PCubedID)
            {
                continue;
            }

            // Only scores that fall inside the current section window, with both ends inclusive,
            // can be shown.
            if(score.Score < m_currentSectionStart || score.Score > m_currentSectionEnd)
            {
                continue;
            }

            // The separation checks apply only to markers placed in this section, because
            // ClearMarkers nulls these fields on every section entry.
            if(m_greatestDistanceMarker != null)
            {
                float sepFromBestDistance = Mathf.Abs(score.Score - m_greatestDistancePosition);
                if(sepFromBestDistance <= MinMarkerSeparation)
                {
                    continue;
                }
            }

            if(m_previousDistanceMarker != null)
            {
                float sepFromPreviousDistance = Mathf.Abs(score.Score - m_previousDistancePosition);
                if(sepFromPreviousDistance <= MinMarkerSeparation)
                {
                    continue;
                }
            }

            cullList.Add(score);
        }


        if(cullList.Count == 0)
        {
            return;
        }

        LeaderboardScore target = null;
        // If the last candidate has rank 0, it is chosen; otherwise one candidate is picked at
        // random. The integer Random.Range excludes its maximum, so the index stays within 0 to
        // Count minus 1.
        if (cullList[cullList.Count - 1].Rank == 0)
        {
            target = cullList[cullList.Count - 1];
        } 
        else
        {
            target = cullList[Random.Range(0, cullList.Count)];
        }

        Vector3 position = Vector3.zero;
        position.z = target.Score - m_currentSectionStart;

        m_otherPlayerDistanceMarker = Object.Instantiate(m_otherPlayerDistanceTraveledMarkerPrefab, position, Quaternion.identity);
        m_otherPlayerDistanceMarker.transform.parent = transform;

        OtherPlayerMarker otherPlayerMarker = m_otherPlayerDistanceMarker.GetComponent<OtherPlayerMarker>();
        otherPlayerMarker.DisplayDistance = (int)target.Score;
        // Besides the distance, the marker receives the player's alias, which OtherPlayerMarker
        // passes on when it is approached.
        otherPlayerMarker.DisplayName = target.Alias;

        m_placedOtherPlayerDistanceMarker = true;
    }
}

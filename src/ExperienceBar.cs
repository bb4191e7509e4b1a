/*
 * Animates an experience bar and level label from a starting level and experience through the
 * experience earned, across level boundaries. InitialiseAnimation splits the gain into per-level
 * segments with fractional start and end fill values, then shares the requested total duration
 * among them in proportion to each segment's length. Play turns on Update, which animates the
 * first segment and removes it once done, until the list is empty. A white bar runs ahead of the
 * green one, which waits half a second at the start of each segment. When no animation is pending,
 * Reset fills the bar straight from the profile after cloud saves or conflict resolution.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;
public class ExperienceBar : MonoBehaviour
{
    /// <summary>
    /// One leg of the animation: the fill runs from Start to End of a single level's bar, with
    /// Level on the label, over Duration seconds once the durations are normalised.
    /// </summary>
    public class ExperienceEarnedSegment
    {
        public float Start;
        public float End;
        public float Duration;
        public int Level;
    }

    [SerializeField]
    private Slider m_slider = null;
    [SerializeField]
    private Slider m_whiteSlider = null;
    [SerializeField]
    private Text m_levelLabel = null;

    /// <summary>
    /// This stays set from InitialiseAnimation until the segments run out, so that Reset, for
    /// example from a cloud save event, does not overwrite the animated bar.
    /// </summary>
    private bool m_waitingForAnim = false;

    public float SliderValue
    {
        get { return m_slider.value; }
        set { m_slider.value = value; }
    }

    public float WhiteValue
    {
        get { return m_whiteSlider != null ? m_whiteSlider.value : 0; }
        set { if (m_whiteSlider != null) m_whiteSlider.value = value; }
    }

    public int LevelValue
    {
        get
        {
            int lvl = 0;
            // If the label text is not a number, the level reads as 0.
            int.TryParse(m_levelLabel.text, out lvl);
            return lvl;
        }
        set { m_levelLabel.text = value.ToString(); }
    }

    private List<ExperienceEarnedSegment> m_experienceEarned = new List<ExperienceEarnedSegment>();

    bool m_update = false;

    float m_barTimeAccum = 0.0f;
    float m_whiteBarTimeAccum = 0.0f;

    float m_barDelay = 0.5f;
    float m_barDelayTimeAccum = 0.0f;

    bool m_playAudio = false;

    public void OnEnable()
    {
        // These handlers are subscribed only while the bar is enabled, and OnDisable removes the
        // same two.
        CloudSaveManager.FinishedSaveRequestEvent += Reset;
        CloudSaveManager.FinishedResolvingConflictEvent += Reset;
    }

    public void OnDisable()
    {
        CloudSaveManager.FinishedSaveRequestEvent -= Reset;
        CloudSaveManager.FinishedResolvingConflictEvent -= Reset;
    }

    public void Reset()
    {
        if (m_waitingForAnim)
            return;

        // At max level the bar is shown full, and the white bar is left untouched in this branch.
        if (Singleton<LevelUpManager>.Instance.PlayerAtMaxLevel)
        {
            SliderValue = 1.0f;
        }
        else
        {
            // The fill is the current experience over the amount needed for the next level. For
            // example, 150 of 600 gives 0.25.
            var experienceRequired = Singleton<LevelUpManager>.Instance.GetExperienceRequiredForLevel(Profile.PlayerProfile.Experience.CurrentLevel + 1);
            SliderValue = Profile.PlayerProfile.Experience.Experience / (float)experienceRequired;
            WhiteValue = SliderValue;
        }
        LevelValue = Profile.PlayerProfile.Experience.CurrentLevel;
    }

    public void InitialiseAnimation(int startLevel, int startExperience, int totalExperienceEarned, int totalLevelEarned, float duration)
    {
        m_waitingForAnim = true;

        m_experienceEarned = new List<ExperienceEarnedSegment>();

        float totalExperience = (float)totalExperienceEarned;

        int curLevel = startLevel;
        SliderValue = (float)startExperience / GetExperienceRequiredForLevel(startLevel);
        WhiteValue = SliderValue;
        LevelValue = startLevel;

        // Example: start at level 3 with 400 of 1000 and earn 900. Since 400 + 900 > 1000, the
        // first segment runs 0.4 to 1.0 at level 3, and 600 is used up, leaving 300. If level 4
        // needs 1500, then 300 ≤ 1500, so the final segment runs 0 to 0.2 at level 4.
        if (totalLevelEarned > 0) // Being worked out over multiple levels
        {
            // Reaching the max level ends the loop without adding a final segment.
            while (!IsMaxLevel(curLevel))
            {
                // The floor of 1 keeps the divisions defined when a level requires zero
                // experience.
                float totalForBar = Mathf.Max(GetExperienceRequiredForLevel(curLevel), 1);
                if (startExperience + totalExperience > GetExperienceRequiredForLevel(curLevel)) // Still being worked out
                {
                    m_experienceEarned.Add(new ExperienceEarnedSegment()
                    {
                        Start = (float)startExperience / totalForBar,
                        End = 1.0f,
                        Level = curLevel
                    });
                    // The experience that filled the rest of this bar is subtracted, and the next
                    // level starts from empty.
                    totalExperience -= (GetExperienceRequiredForLevel(curLevel) - (float)startExperience);
                    startExperience = 0;
                    SetDurationBasedOnLength(m_experienceEarned[m_experienceEarned.Count - 1]);
                    ++curLevel;
                }
                else // Final segment
                {
                    m_experienceEarned.Add(new ExperienceEarnedSegment()
                    {
                        Start = 0.0f,
                        End = totalExperience / totalForBar,
                        Level = curLevel
                    });
                    SetDurationBasedOnLength(m_experienceEarned[m_experienceEarned.Count - 1]);
                    break;
                }
            }
        }
        else // Done within one level
        {
            float totalForBar = Mathf.Max(GetExperienceRequiredForLevel(curLevel), 1);
            m_experienceEarned.Add(new ExperienceEarnedSegment()
            {
                Start = (float)startExperience / totalForBar,
                End = (startExperience + totalExperience) / totalForBar,
                Level = curLevel
            });
            SetDurationBasedOnLength(m_experienceEarned[m_experienceEarned.Count - 1]);
        }
        // Normalise the times
        float totalDurationPreNormalise = 0.0f;
        // At this point each duration holds its segment's fill length. Lengths of 0.6 and 0.2 with
        // a duration of 2 become 1.5 and 0.5 seconds. If every length is zero, each segment gets
        // an equal share.
        for (int i = 0; i < m_experienceEarned.Count; ++i)
        {
            totalDurationPreNormalise += m_experienceEarned[i].Duration;
        }
        if (m_experienceEarned.Count > 0.0f)
        {
            for (int i = 0; i < m_experienceEarned.Count; ++i)
            {
                float pct = totalDurationPreNormalise > 0.0f ? m_experienceEarned[i].Duration / totalDurationPreNormalise : 1.0f / m_experienceEarned.Count;
                m_experienceEarned[i].Duration = duration * pct;
            }
        }
    }

    public void Play(bool playAudio = true)
    {
        m_playAudio = playAudio;
        // The counting sound starts only when the bar is not already updating, so calling Play
        // again does not start it a second time.
        if (!m_update && m_playAudio)
        {
            Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.ExperienceCounting, true);
        }
        m_update = true;
    }

    private void Update()
    {
        // Nothing animates until Play sets m_update.
        if (!m_update || m_experienceEarned == null)
            return;

        if (m_experienceEarned.Count > 0)
        {
            IncrementExperienceBars();
        }
        else
        {
            // An empty list ends the animation: the label snaps to the profile's level, and Reset
            // is allowed to run again.
            OnBarIncrementingComplete();
        }
    }

    private void OnBarIncrementingComplete()
    {
        if (Singleton<LevelUpManager>.Instance.PlayerAtMaxLevel)
        {
            SliderValue = 1.0f;
        }
        LevelValue = Profile.PlayerProfile.Experience.CurrentLevel;
        m_waitingForAnim = false;
        m_update = false;
    }

    private void IncrementExperienceBars()
    {
        IncrementWhiteBar();
        SetLevel();
        // The green bar holds for m_barDelay (0.5 s) at the start of each segment, while the white
        // bar already moves.
        if (m_barDelayTimeAccum < m_barDelay)
        {
            m_barDelayTimeAccum += Time.deltaTime;
        }
        else
        {
            IncrementBar();
            // Exact equality works because IncrementBar clamps the accumulator to Duration, so the
            // two match once the segment's time is up.
            if (m_barTimeAccum == m_experienceEarned[0].Duration)
            {
                // A segment ending at 1.0 filled a whole level, so both bars are emptied before
                // the next segment starts.
                bool fullBar = m_experienceEarned[0].End == 1.0f;
                if (fullBar)
                {
                    ResetFullBar();
                }
                IncrementToNextBar();
            }
        }
    }

    private void IncrementToNextBar()
    {
        // Clearing all three timers restarts the delay and the timing of both bars for the next
        // segment.
        m_experienceEarned.RemoveAt(0);
        m_barTimeAccum = 0.0f;
        m_whiteBarTimeAccum = 0.0f;
        m_barDelayTimeAccum = 0.0f;
    }

    private void ResetFullBar()
    {
        SliderValue = 0.0f;
        WhiteValue = 0.0f;
    }

    private void IncrementBar()
    {
        m_barTimeAccum += Time.deltaTime;
        // Ensure we don't go over the maximum bar size
        if (m_barTimeAccum > m_experienceEarned[0].Duration)
        {
            m_barTimeAccum = m_experienceEarned[0].Duration;
        }
        // Example: with Start 0.4, End 1.0 and Duration 1.5 s, after 0.75 s the ratio is 0.5 and
        // the slider shows 0.7.
        float timeRatio = m_barTimeAccum / m_experienceEarned[0].Duration;
        SliderValue = Mathf.Lerp(m_experienceEarned[0].Start, m_experienceEarned[0].End, timeRatio);
    }

    private void SetLevel()
    {
        LevelValue = m_experienceEarned[0].Level;
    }

    private void IncrementWhiteBar()
    {
        // The ratio is read before the accumulator advances, so it lags by one frame. The 1.1
        // factor and the missing delay let the white timer outrun the green one, and the clamp
        // stops it at End.
        float whiteTimeRatio = m_whiteBarTimeAccum / m_experienceEarned[0].Duration;
        m_whiteBarTimeAccum += Time.deltaTime * 1.1f;
        // Ensure we always display the same amount or more white than green. (The green bar may have just ticked above the white bar).
        WhiteValue = Mathf.Lerp(m_experienceEarned[0].Start, m_experienceEarned[0].End, Mathf.Min(whiteTimeRatio, 1.0f));
    }

    private void SetDurationBasedOnLength(ExperienceEarnedSegment segment)
    {
        // Duration temporarily holds the fill length; InitialiseAnimation later rescales it to
        // seconds.
        segment.Duration = segment.End - segment.Start;
    }

    private float GetExperienceRequiredForLevel(int curLevel)
    {
        // Level n's bar spans the experience required for level n + 1, which matches how Reset
        // computes its fill.
        return Singleton<LevelUpManager>.Instance.GetExperienceRequiredForLevel(curLevel + 1);
    }

    private bool IsMaxLevel(int curLevel)
    {
        // Only exact equality with the max level counts, and the multi-level loop in
        // InitialiseAnimation stops on it.
        return Singleton<LevelUpManager>.Instance.MaxPossibleLevel == curLevel;
    }
}

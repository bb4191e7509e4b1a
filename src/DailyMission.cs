/*
 * Serializable state of one daily mission: its target, its progress toward that target, and flags
 * for collection and for the completed event. Progress is either added from events and capped, or
 * set from a running total and never lowered.
 */
using UnityEngine;

[System.Serializable]
public class DailyMission
{
    public DailyMissionType MissionType;
    public int DistanceOrCount;
    public DailyMissionDifficulty Difficulty;
    public int Progress;
    public bool IsCollected;
    public bool HasFiredCompletedEvent;
    public float TimeActive;

    /// <summary>
    /// If DistanceOrCount is 0, this float division gives infinity or NaN instead of throwing.
    /// </summary>
    public float ProgressRatio { get { return (float)Progress / (float)DistanceOrCount; } }
    public bool IsComplete { get { return Progress >= DistanceOrCount; } }
    public int ProgressTarget { get { return DistanceOrCount; } }

    public bool WasCompletedThisRun { get; set; }

    public void Reset()
    {
        Progress = 0;
        IsCollected = false;
        HasFiredCompletedEvent = false;
        TimeActive = 0.0f;
    }

    //Use this method if you're adding progress from an event rather than evaluating total progress
    public void AddProgress(int newProgress)
    {
        Progress += newProgress;
        // Caps the sum at the target, so adding 30 to 80 of 100 stores 100.
        if (Progress > DistanceOrCount)
        {
            Progress = DistanceOrCount;
        }
    }

    //Use this method if you want to evaluate your total progress
    public void SetProgress(int newProgress)
    {
        // Only ever raises Progress. A lower total, such as 40 after 60, is ignored, and values
        // above the target are kept.
        if (newProgress > Progress)
        {
            Progress = newProgress;
        }
    }

    public void AddTime(float time)
    {
        TimeActive += time;
    }

    public string GetFormatedDescription()
    {
        return string.Format(DailyMissionManager.Instance.Localiser.GetLocalisedDescriptionFormat(MissionType), Utilities.FormatCurrency(DistanceOrCount));
    }

}

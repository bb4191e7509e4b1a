/*
 * Drives one daily-mission row that switches between an in-progress layout and a completed layout.
 * It mirrors the description, progress bar, progress text and reward icon into both layouts, so
 * either one can be shown. Initialise must run first: SetProgress reads the stored mission's type,
 * and both icons are filled from the reward looked up for that mission. Only the complete state
 * wires the collect button. Pressing it reports the collection to the rewards manager and drops
 * the row into the collected state.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using MelriLor.Core;

public class UIDailyMission : MonoBehaviour
{
    #region UnityEditor
    public GameObject InProgressParentObject;
    public GameObject CompletedParentObject;

    [Header("In-Progress Objects")]
    public Text Description;
    public Text Progress;
    public Slider Slider;
    public UIDailyMissionRewardIcon RewardIcon;

    [Header("Completed Objects")]
    public Text CompletedDescription;
    public Text CompletedProgress;
    public Slider CompletedSlider;
    public UIDailyMissionRewardIcon CompletedRewardIcon;

    public GameObject CompletedLightning;
    public GameObject CompletedTick;

    public UnityEngine.UI.Button CollectButton;
    #endregion

    /// <summary>
    /// Reset to None by Initialise, then set by whichever Set...State method runs last.
    /// </summary>
    public State MissionState = State.None;
    public enum State
    {
        None,
        InProgress,
        Complete,
        Collected
    }

    private DailyMission m_mission;
    private bool m_isAnimating;

    #region Public Methods
    public void Initialise(DailyMission mission)
    {
        m_mission = mission;

        MissionState = State.None;

        // Each layout carries its own reward icon, so the same reward is applied to both.
        UpdateRewardIcon(RewardIcon, GetReward());
        UpdateRewardIcon(CompletedRewardIcon, GetReward());
    }
    
    public void SetDescription(string description)
    {
        Description.text = description;
        CompletedDescription.text = description;
    }

    public void SetProgress(float ratio, int progressX, int progressY)
    {
        Slider.value = ratio;
        CompletedSlider.value = ratio;

        // The three distance mission types format both numbers as distances. Every other type
        // falls back to currency-style formatting. Both give text of the form X / Y.
        if (m_mission.MissionType == DailyMissionType.DistanceInAirTotal
            || m_mission.MissionType == DailyMissionType.DistanceInSingleRun
            || m_mission.MissionType == DailyMissionType.DuelDistanceInAir )
        {
            Progress.text = Utilities.FormatDistanceWithMeasurement(progressX) + " / " + Utilities.FormatDistanceWithMeasurement(progressY);
            CompletedProgress.text = Progress.text;
        }
        else
        {
            Progress.text = Utilities.FormatCurrency(progressX) + " / " + Utilities.FormatCurrency(progressY);
            CompletedProgress.text = Progress.text;
        }
    }

    public void SetCompleteState()
    {
        InProgressParentObject.SetActive(false);
        CompletedParentObject.SetActive(true);

        // Needs an Animator on this same GameObject. The Completed trigger plays here, while
        // SetCollectedState plays the MissionEntry_completed state directly.
        gameObject.GetComponent<Animator>().SetTrigger("Completed");
        CompletedTick.gameObject.SetActive(false);
        CompletedLightning.gameObject.SetActive(true);
        CollectButton.gameObject.SetActive(true);

        MissionState = State.Complete;

        // The button is wired only on entering the complete state, which is the only state that
        // shows it.
        HookUpButton();
    }

    public void SetInProgressState()
    {
        InProgressParentObject.SetActive(true);
        CompletedParentObject.SetActive(false);

        CompletedTick.gameObject.SetActive(false);
        CompletedLightning.gameObject.SetActive(false);
        CollectButton.gameObject.SetActive(false);

        MissionState = State.InProgress;
    }

    public void SetCollectedState()
    {
        InProgressParentObject.SetActive(false);
        CompletedParentObject.SetActive(true);

        gameObject.GetComponent<Animator>().Play("MissionEntry_completed");
        CompletedTick.gameObject.SetActive(true);
        CompletedLightning.gameObject.SetActive(false);
        CollectButton.gameObject.SetActive(false);

        MissionState = State.Collected;
    }
    #endregion


    #region Private Methods
    private void AnimateOut()
    {
        SetCollectedState();
    }

    private void HookUpButton()
    {
        // Clearing first stops repeated SetCompleteState calls from stacking several CollectReward
        // listeners, for example when the populator refreshes the same row.
        CollectButton.onClick.RemoveAllListeners();
        CollectButton.onClick.AddListener(CollectReward);
    }

    private void CollectReward()
    {
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.CollectButtonPress, false);

        // The manager records the collection for this row's mission before the row switches to the
        // collected look.
        Singleton<DailyMissionManager>.Instance.Rewards.CollectReward(m_mission);

        AnimateOut();
    }
    #endregion

    #region Utility
    private GameReward GetReward()
    {
        return Singleton<DailyMissionManager>.Instance.Rewards.GetGameReward(m_mission);
    }

    private void UpdateRewardIcon(UIDailyMissionRewardIcon rewardIcon, GameReward reward)
    {
        // Currency rewards pass their type and amount, and perk packs pass only DataInt. Any other
        // type logs a warning and leaves the icon as it was.
        switch (reward.Type)
        {
            case RewardType.SoftCurrency:
            case RewardType.HardCurrency:
            case RewardType.Tokens:
                rewardIcon.SetCurrencyIconState(reward.Type, reward.DataInt);
                break;
            case RewardType.PerkPack:
            case RewardType.PerkPackLarge:
                rewardIcon.SetPerksIconState(reward.DataInt);
                break;
            default:
                Debug.LogWarning("Unhandled reward type: " + reward.Type);
                break;

        }
    }

    public void OnMissionComplete()
    {

    }
    #endregion
}

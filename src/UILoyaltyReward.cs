using UnityEngine;
using UnityEngine.UI;

// One day of the daily-mission loyalty ladder.
public class UILoyaltyReward : MonoBehaviour
{
    public enum State
    {
        Complete,
        Collected,
        Incomplete,
    }

    [SerializeField]
    private Text m_day;
    [SerializeField]
    private UIDailyMissionRewardIcon m_reward;
    [SerializeField]
    private GameObject m_completeParent;
    [SerializeField]
    private GameObject m_collectedParent;
    [SerializeField]
    private GameObject m_currentDayHighlight;

    public void SetDayIndex(int day)
    {
        m_day.text = day.ToString();
    }

    public void SetReward(RewardType type, int quantity)
    {
        if (type == RewardType.SoftCurrency || type == RewardType.HardCurrency || type == RewardType.Tokens)
        {
            m_reward.SetCurrencyIconState(type, quantity);
        }
        else
        {
            m_reward.SetPerksIconState(quantity);
        }
    }

    public void SetState(State state)
    {
        m_completeParent.SetActive(state == State.Complete);
        m_collectedParent.SetActive(state == State.Collected);
    }

    public void SetAsCurrentDay(bool current)
    {
        m_currentDayHighlight.SetActive(current);
    }
}

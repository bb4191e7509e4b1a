using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The badge of a leaderboard prize tier.
public class UIRankIcon : MonoBehaviour
{
    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private Text m_ranks;
    [SerializeField]
    private List<Sprite> m_tierIcons = new List<Sprite>();

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void UpdateIcon(RewardTier tier)
    {
        m_ranks.text = tier.GetRanksString();
        if (m_tierIcons.Count > 0)
        {
            m_icon.sprite = m_tierIcons[Mathf.Clamp(tier.Position - 1, 0, m_tierIcons.Count - 1)];
        }
    }
}

using MelriLor.PCubed.Services;
using UnityEngine;
using UnityEngine.UI;

// A row of a leaderboard: rank, alias and distance.
public class UILeaderBoardEntry : MonoBehaviour
{
    public Text RankLabel;
    public Text NameLabel;
    public Text DistanceLabel;

    public virtual void Show(bool show)
    {
        RankLabel.gameObject.SetActive(show);
        NameLabel.gameObject.SetActive(show);
        DistanceLabel.gameObject.SetActive(show);
    }

    public void UpdateInfo(int rank, string alias, int score)
    {
        RankLabel.text = "#" + Utilities.FormatRank(rank);
        NameLabel.text = alias;
        DistanceLabel.text = Utilities.FormatDistanceWithMeasurement(score);
    }

    public void UpdateInfo(LeaderboardScore score)
    {
        UpdateInfo(Utils.ToInt32(score.Rank), score.Alias, Utils.ToInt32(score.Score));
    }
}

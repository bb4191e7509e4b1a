/*
 * A leaderboard-score marker that keeps the base trigger logic and also raises approach and pass
 * events, sending its GameObject, distance and player name when approached.
 */
using UnityEngine;

public class OtherPlayerMarker : RecordMarker 
{
    public int DisplayDistance { get; set; }
    public string DisplayName { get; set; }

    protected override void Activate()
    {
        base.Activate();
        // The null check avoids invoking an event that has no subscribers.
        if(GameEventManager.Instance.ApproachingOtherPlayerMarker != null)
        {
            GameEventManager.Instance.ApproachingOtherPlayerMarker(gameObject, DisplayDistance, DisplayName);
        }
    }

    protected override void Deactivate()
    {
        base.Deactivate();
        if(GameEventManager.Instance.PassedOtherPlayerMarker != null)
        {
            GameEventManager.Instance.PassedOtherPlayerMarker();
        }
    }

}

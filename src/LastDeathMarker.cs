/*
 * Extends RecordMarker's activation and deactivation by raising the approaching-last-death event
 * with this GameObject and DisplayDistance, and the passed event afterwards.
 */
using UnityEngine;

public class LastDeathMarker : RecordMarker
{
    public int DisplayDistance { get; set; }

    protected override void Activate()
    {
        base.Activate();

        // Each event delegate is null when nothing subscribes, so the check avoids invoking a null
        // delegate.
        if (GameEventManager.Instance.ApproachingLastDeathMarker != null)
        {
            GameEventManager.Instance.ApproachingLastDeathMarker(gameObject, DisplayDistance);
        }
    }

    protected override void Deactivate()
    {
        base.Deactivate();

        if (GameEventManager.Instance.PassedLastDeathMarker != null)
        {
            GameEventManager.Instance.PassedLastDeathMarker();
        }
    }
}

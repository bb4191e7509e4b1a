/*
 * Marks the end of a section with a wider trigger range than the base marker, and raises
 * approaching and passed section-end events.
 */
using UnityEngine;

public class SectionEndMarker : RecordMarker 
{
    protected override void Start()
    {
        // Replaces the base value of 1000, so the approach event fires at twice the distance.
        ActivationDistance = 2000f;
        base.Start();
    }

    protected override void Activate()
    {
        base.Activate();
        // The null check avoids invoking an event that has no subscribers, and the same check is
        // repeated for the pass event.
        if(GameEventManager.Instance.ApproachingSectionEndMarker != null)
        {
            GameEventManager.Instance.ApproachingSectionEndMarker(gameObject);
        }
    }

    protected override void Deactivate()
    {
        base.Deactivate();
        if(GameEventManager.Instance.PassedSectionEndMarker != null)
        {
            GameEventManager.Instance.PassedSectionEndMarker();
        }
    }
}

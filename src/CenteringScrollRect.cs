/*
 * Extends ScrollRect so the content can glide until a chosen child sits at CenterOffset. SetTarget
 * works out the content position that does this and either snaps to it at once or leaves Update to
 * spring toward it. Starting a drag cancels the spring. Ending a drag with AutoCenter set targets
 * the active child nearest to where the release velocity would carry the content.
 */
using MelriLor.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CenteringScrollRect : ScrollRect
{
    public Vector3 CenterOffset { get; set; }

    public bool AutoCenter { get; set; }

    Transform m_target;
    float m_springStrength = 10f;

    public void SetTarget(Transform target, bool immediate = false)
    {
        m_target = target;

        // Example: a child at x 300 with offset x 0 needs the content at x -300. The content keeps
        // its own z.
        Vector3 newPosition = new Vector3(this.CenterOffset.x - target.localPosition.x,
            this.CenterOffset.y - target.localPosition.y, this.content.localPosition.z);

        m_targetPos = newPosition;

        if (immediate)
        {
            this.content.localPosition = m_targetPos;
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        m_target = null;

        base.OnBeginDrag(eventData);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

        if (!AutoCenter)
            return;

        // Work out target position
        Vector3 launchVelocity = new Vector3(velocity.x, velocity.y );
        Vector3 targetDelta = launchVelocity * 0.5f;
        // Half the release velocity is taken as the projected travel. Children are then compared
        // with the negated position, because the content sits at minus a child's position to
        // centre it.
        Vector3 targetPos = content.transform.localPosition + targetDelta - CenterOffset;

        // Find closest child to that target position
        float closestDist = float.MaxValue;
        // If every child is inactive, the first child is still targeted.
        int closestIndex = 0;

        for (int i = 0, c = content.transform.childCount; i < c; ++i)
        {
            Transform child = content.transform.GetChild(i);
            
            if (!child.gameObject.activeInHierarchy)
                continue;

            float sqrd = Vector3.SqrMagnitude(child.localPosition - targetPos * -1f);

            if (sqrd < closestDist)
            {
                closestDist = sqrd;
                closestIndex = i;
            }
        }

        // Spring to that
        if (content.transform.childCount > 0)
            SetTarget(content.transform.GetChild(closestIndex));
    }

    void Update()
    {
        CenterOnTarget();
    }

    Vector3 m_targetPos = Vector3.zero;

    void CenterOnTarget()
    {
        if (m_target != null)
        {
            Vector3 newPosition = Utils.SpringLerp(this.content.localPosition, m_targetPos, m_springStrength, Time.deltaTime);
            
            if ((newPosition - m_targetPos).sqrMagnitude < 0.01f)
            {
                //  If we are within 0.1 units of the target, let's finish off the spring part.
                m_target = null;
            }

            this.content.localPosition = newPosition;
        }
    }
}

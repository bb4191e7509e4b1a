/*
 * A base marker that compares its z with the player ship's z in every LateUpdate. When the ship
 * comes within ActivationDistance, Activate runs once. After that, Deactivate runs once when the
 * ship passes the marker.
 */
using UnityEngine;

public class RecordMarker : MonoBehaviour 
{
    protected bool m_onscreen = false;
    protected bool m_triggered = false;
    protected float ActivationDistance = 1000f;
    protected GameObject m_player = null;

    protected virtual void Start()
    {
        m_player = Game.Instance.Ship.gameObject;

        m_triggered = false;
        m_onscreen = false;
    }

    protected virtual void LateUpdate()
    {
        if(m_triggered)
        {
            if(m_onscreen)
            {
                // The sign turns negative once the ship's z is beyond the marker; clearing
                // m_onscreen stops Deactivate from repeating.
                if(transform.position.z - m_player.transform.position.z < 0)
                {
                    Deactivate();
                }
            }
        }
        else
        {
            float relDist = transform.position.z - m_player.transform.position.z;
            // A marker already behind the ship gives a negative relDist and activates at once,
            // then deactivates in the next frame.
            if(relDist < ActivationDistance)
            {
                Activate();
            }
        }

    }

    protected virtual void Activate()
    {
        m_triggered = true;
        m_onscreen = true;
    }

    protected virtual void Deactivate()
    {
        m_onscreen = false;
    }

}

/*
 * Forwards trigger enter, stay and exit events from the player's ship collider to
 * inspector-assigned UnityEvents. Each collider is stored in LastCollider before its event fires.
 * Events fire only while Active is true, which Awake sets; Awake also logs when the object's layer
 * or collider is not set up as expected.
 */
using UnityEngine;
using UnityEngine.Events;


public class ShipTriggerRegion : MonoBehaviour
{

    [SerializeField]
    private UnityEvent m_triggerStayEvent;

    [SerializeField]
    private UnityEvent m_triggerExitEvent;

    [SerializeField]
    private UnityEvent m_triggerEnterEvent = new UnityEvent();

    public UnityEvent TriggerEnterEvent
    {
        get { return m_triggerEnterEvent; }
    }

    public Collider LastCollider
    {
        get;
        set;
    }

    public bool Active
    {
        get;
        set;
    }

    private void Awake()
    {
        Active = true;

        if (gameObject.layer != LayerMask.NameToLayer("ShipTriggerRegion"))
        {
            Debug.LogError(string.Format("{0} is not on the ShipTriggerRegion Layer.", gameObject), gameObject);
        }
        if (!GetComponent<Collider>().isTrigger)
        {
            Debug.LogWarning(string.Format("{0} should be a trigger. I'm gonna set it as a trigger.", gameObject), gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {

        if (!Validate(other))
        {
            return;
        }

        // Set before invoking, so listeners see the collider that caused this event.
        LastCollider = other;
        m_triggerEnterEvent.Invoke();
    }

    private void OnTriggerStay(Collider other)
    {
        if (!Validate(other))
        {
            return;
        }

        LastCollider = other;
        m_triggerStayEvent.Invoke();
    }

    private void OnTriggerExit(Collider other)
    {
        if (!Validate(other))
        {
            return;
        }

        LastCollider = other;
        m_triggerExitEvent.Invoke();
    }

    private bool Validate(Collider other)
    {
        if (!Active)
        {
            return false;
        }

        // Colliders without the PlayerCollider tag are ignored silently; a tagged collider not on
        // the Ship layer is rejected with an error.
        if (!other.gameObject.CompareTag("PlayerCollider"))
        {
            return false;
        }

        if (other.gameObject.layer != LayerMask.NameToLayer("Ship"))
        {
            Debug.LogError(string.Format("{0} collided ShipTriggerRegion Layer when it shouldn't.", other.name));
            return false;
        }

        return true;
    }

}

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Handles animation events.
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimationEvent : MonoBehaviour {
    /// <summary>
    /// Animation event that can be called to trigger a method.
    /// </summary>
    [SerializeField]
    private UnityEvent m_animationEvent;

    /// <summary>
    /// Animation event two that can be called to trigger a method.
    /// </summary>
    [SerializeField]
    private UnityEvent m_animationEventTwo;

    /// <summary>
    /// Invokes an animation event.
    /// </summary>
    public void InvokeAnimationEvent() {

        // Guard so an animation event call does nothing, rather than throwing, when the field
        // holds no UnityEvent.
        if (m_animationEvent != null) {
            m_animationEvent.Invoke();
        }
    }

    /// <summary>
    /// Invokes an animation event two.
    /// </summary>
    public void InvokeAnimationEventTwo()
    {
        // Same guard as the first event: no UnityEvent means the call does nothing.
        if (m_animationEventTwo != null)
        {
            m_animationEventTwo.Invoke();
        }
    }
}

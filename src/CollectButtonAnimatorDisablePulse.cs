using UnityEngine;

public class CollectButtonAnimatorDisablePulse : MonoBehaviour
{
    public Animator ButtonAnimator;
    
    /// <summary>
    /// Called on the first frame of a new scene
    /// </summary>
    void Awake()
    {
        if (ButtonAnimator != null)
        {
            // Zeroes layer 1's weight here and again on every enable, so reactivation never leaves
            // that layer weighted.
            ButtonAnimator.SetLayerWeight(1, 0);
        }
    }

    /// <summary>
    /// Called when the object becomes active
    /// </summary>
    void OnEnable()
    {
        if (ButtonAnimator != null)
        {
            ButtonAnimator.SetLayerWeight(1, 0);
        }
    }
}

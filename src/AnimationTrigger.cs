using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class to trigger an animation play.
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimationTrigger : MonoBehaviour {
    public void PlayAnimation()
    {
        // Plays the default clip; RequireComponent keeps the Animation component present.
        this.GetComponent<Animation>().Play();
    }
}

using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Class to trigger an animation from a random list.
/// </summary>
[RequireComponent(typeof(Animation))]
public class AnimationTriggerRandom : MonoBehaviour {
    public string[] animations;

    public void PlayAnimation()
    {
        // The integer Range excludes its upper bound, so any index is valid; the array must hold
        // at least one name.
        this.GetComponent<Animation>().Play(animations[UnityEngine.Random.Range(0, animations.Length)]);
    }
}

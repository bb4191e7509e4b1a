/*
 * Starts each clip state of the attached Animation at a random point in its length.
 */
using UnityEngine;

public class RandAnimStartTime : MonoBehaviour 
	{
	public Animation anim;

	// Use this for initialization
	void Start ()
    	{
		
		anim = this.GetComponent<Animation>();
		foreach(AnimationState state in anim)
			state.time = Random.Range(0.0f, state.length);

    	}
}

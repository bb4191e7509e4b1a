/*
 * Randomises a dish prop at start. With even odds it shows either the broken or the complete
 * renderer and hides the other, then turns the pivot to a random yaw between 0 and 360 degrees
 * while keeping its other angles.
 */
using UnityEngine;

public class SatelliteDish : MonoBehaviour {

    public GameObject pivot;
    public GameObject completeDish;
    public GameObject brokenDish;

    bool isBroken = false;

    void Start () 
    {
        isBroken = UnityEngine.Random.value > 0.5f;
        if(isBroken)
        {
            brokenDish.GetComponent<Renderer>().enabled = true;
            completeDish.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            completeDish.GetComponent<Renderer>().enabled = true;
            brokenDish.GetComponent<Renderer>().enabled = false;
        }
        Vector3 euler = pivot.transform.eulerAngles;
        euler.y = UnityEngine.Random.Range(0.0f, 360.0f);
        pivot.transform.eulerAngles = euler;
	}
}

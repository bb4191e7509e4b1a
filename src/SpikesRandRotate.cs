/*
 * At start, gives each spike a random local yaw from 0 to 355 degrees and a random roll from -45
 * to 45, with zero pitch.
 */
using UnityEngine;

public class SpikesRandRotate : MonoBehaviour 
{
    void Start()
    {
        float _YRot = UnityEngine.Random.Range(0.0f, 355.0f);
        float _ZRot = UnityEngine.Random.Range(-45.0f, 45.0f);
        transform.localEulerAngles = new Vector3(0, _YRot, _ZRot);
    }
}

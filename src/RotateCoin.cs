/*
 * Exposes one public Transform field for other code to set or read.
 */
using UnityEngine;

public class RotateCoin : MonoBehaviour
{
    public Transform SharedTransform;
}

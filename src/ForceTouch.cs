using UnityEngine;

/// <summary>
/// One touch with its pressure, as the force-touch screen reports it.
/// </summary>
public class ForceTouch
{
	public Vector2 position;
	public float force;
	public float maxForce;
}

using UnityEngine;

/// <summary>
/// This script is placed on GameObjects that signify where a PowerUp should be spawned
/// Places below this gameobject will be spawned at this scripts position, keeping the specified parameters, like parent.
/// </summary>
public class PowerUpSpawner : MonoBehaviour 
{
	#region Initialisation
	protected virtual void Awake () 
	{
		PowerUpManager.Instance.GenerateRandomPowerup( transform );

		// Detached first so the spawner leaves its parent's hierarchy this frame. Destroy takes
		// effect only at the end of the frame.
		transform.SetParent( null );

		Destroy(gameObject);
	}
	#endregion
}

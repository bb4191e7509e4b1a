using UnityEngine;

public class ShipDebrisEffect : MonoBehaviour 
{
	private const float m_groundTestDistance = 300f;

	// no real reason for this, it's just to replace existent magic number
	private const float m_groundTestOffsetY = 50f;

	private void Awake()
	{
		//Check for the ground to prevent going the air
		RaycastHit groundTest;
		Vector3 groundTestPos = transform.position;
		// Starting 50 above the debris finds ground above it; the 300 ray reaches 250 below the
		// start.
		groundTestPos.y += m_groundTestOffsetY;

		//The layer mask and 1 aren't the same thing, one separates them and the other reference obstacle with 2^n
		if( Physics.Raycast( groundTestPos, Vector3.down, out groundTest, m_groundTestDistance, LayerMask.GetMask( "Obstacle" ) | 1 << 0 ) )
		{
			// The result is never below y 0, and 0 is also used when nothing is hit.
			groundTestPos.y = Mathf.Max( 0f, groundTest.point.y );
		}
		else
		{
			groundTestPos.y = 0f;
		}

		transform.position = groundTestPos;
	}
}

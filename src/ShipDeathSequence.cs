using System.Collections.Generic;
using UnityEngine;

public class ShipDeathSequence : MonoBehaviour
{
	public GameObject CentralCollisionObject
	{
		get { return m_centralCollisionObject; }
	}


	[SerializeField]
	private GameObject m_centralCollisionObject;

	[SerializeField]
	private List<Vector3> m_cameraOffsets;


	/// <summary>
	/// Uses the first offset with no obstacle between it and the ship. The animator index is
	/// one-based, so entry i sets i + 1.
	/// </summary>
	public void ChooseCamera()
	{
		Camera deathCamera = GetComponentInChildren<Camera>();
		Game.Instance.LightingSelector.ApplyLUTSettingsOnCamera( deathCamera );
		Game.Instance.LightingSelector.MoveSceneObjectToDeathCamera( deathCamera );

		Vector3 shipOrigin = transform.position;

		for( int i = 0; i < m_cameraOffsets.Count; i++ )
		{
			
			Vector3 cameraOffset	= m_cameraOffsets[ i ];
			Vector3 cameraPos		= shipOrigin + cameraOffset;

			RaycastHit hit;
			if( !Physics.Raycast( shipOrigin, cameraOffset.normalized, out hit, cameraOffset.magnitude, LayerMask.GetMask( "Obstacle" ) ) )
			{
				// first string camera in the list that doesn't raycast an obstruction
				GetComponent<Animator>().SetInteger( "cam_index", i + 1 );

				// Also setup the skybox rotation so it's rotated in the same direction as this camera
				Vector3 skyDirection = cameraPos - shipOrigin;
				// Zeroing y leaves only the yaw for the sky rotation.
				skyDirection.y = 0; // We can just set this to zero and find the Y rotation already
				Quaternion skyRot = Quaternion.FromToRotation( Vector3.back, skyDirection );
				Game.Instance.RelativeOrigin.SetDeathSkyOffset( skyRot );
				return;
			}
		}

		// as a backup use the first camera
		GetComponent<Animator>().SetInteger( "cam_index", 1 );
		// Fallback when every view is blocked; the list needs at least one offset, or indexing [0]
		// throws.
		Game.Instance.RelativeOrigin.SetDeathSkyOffset( Quaternion.FromToRotation( Vector3.back, new Vector3( m_cameraOffsets[ 0 ].x, 0, m_cameraOffsets[ 0 ].z ) ) );
	}


}

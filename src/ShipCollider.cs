/*
 * Handles the ship's contacts with obstacles. On entry it sums and normalizes the contact normals:
 * a mostly frontal hit can end the run by switching the game to the crash state, and a side hit is
 * counted, plays a panned impact sound, may cut forward speed, and notifies the booster and
 * transmission. While contact lasts, side contacts add a backward force, play sparks and a looping
 * scrape sound, and notify the booster again; leaving contact stops the scrape. LateUpdate records
 * the velocity that collision entry checks.
 */
using UnityEngine;
using MelriLor.Core;

public class ShipCollider : MonoBehaviour
{
	// PROPERTIES ///////////////////////////////////////////////////////////////

	public float DecreaseVelocityToRatio
	{ 
		get { return m_decreaseVelocityToRatio; }
		// Only values set through the property are clamped to 0.1..1, so 1.5 becomes 1.0; the
		// serialized default skips this clamp.
		set { m_decreaseVelocityToRatio = Mathf.Clamp( value, 0.1f, 1.0f ); }
	}

	public bool CrashOnCollision { get; set; }



	[SerializeField]
	[Tooltip( "ie. A ratio of 0.75 will reduce 1000m/s to 750m/s" )]
	private float m_decreaseVelocityToRatio = 0.5f;

	private ShipMovement	m_movement;
	private ShipBooster		m_booster;
	private ShipTransmission m_transmission;
	private Vector3			m_velocityLastFrame = Vector3.zero;


	// MONOBEHAVIOUR METHODS ////////////////////////////////////////////////////
	private void Awake()
	{
		CrashOnCollision = true;
		m_movement = GetComponent<ShipMovement>();
		m_booster = GetComponent<ShipBooster>();
		m_transmission = GetComponent<ShipTransmission>();
	}


	/// <summary>
	/// Saves the velocity at the end of each frame, so OnCollisionEnter reads the speed recorded
	/// before this contact's response.
	/// </summary>
	private void LateUpdate()
	{
		m_velocityLastFrame = m_movement.Velocity;
	}


	private void OnCollisionEnter( Collision collision )
	{
		if( !this.enabled )
		{
			return;
		}
		Vector3 collisionNormal = CalculateSummedNormal( collision );

		foreach( ContactPoint contact in collision.contacts )
		{
			Debug.DrawRay( contact.point, contact.normal, Color.cyan, 20f );
			// A contact normal pointing mostly downward is only logged; processing continues as
			// normal.
			if( contact.normal.y < -0.7f )
			{
				Debug.LogError( "Gross Collision." );
			}
		}

		// A normal facing back along the forward axis counts as frontal: (0,0,-1) crashes, while
		// (0.8,0,-0.6) does not and is handled as a side hit below.
		if( CheckCrash( collisionNormal ) )
		{
			// Fix for flat ground having an obstacle layer
			string name = collision.gameObject.name;
			if( name.Contains( "dune" ) && name.Contains( "small" ) )
			{
				// No actual wall collision, ignore
				return;
			}


			// With CrashOnCollision false, a frontal hit falls through to the side-hit checks
			// instead of ending the run.
			if( CrashOnCollision )
			{
				if( GameEventManager.Instance.ShipCrashedWith != null )
				{
					GameEventManager.Instance.ShipCrashedWith( collision );
				}

				Debug.Log( string.Format( "CRASH: {0} Collided with object {1}", gameObject.name, collision.collider.name ) );

				// The crash dialog doesn't play, so we won't get an end loop silent callback.
				// Hack quick fix, since we're already playing update audio constantly.
				Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.ShipScrapeSFX, true );

				Game.Instance.SetState( Game.GameState.Crash );
				return;
			}
		}
		
		// Only normals with a strong sideways part count as impacts, e.g. (0.5,0.87,0) is treated
		// as floor contact and ignored.
		if( Mathf.Abs( collisionNormal.x ) < 0.6f )
		{
			return;
		}

		Game.Instance.RunStatTracker.UpdateObstaclesHitCount();
		var audioEvent = Singleton<AudioManager>.Instance.PlaySFX( Singleton<FRAudioLibrary>.Instance.ShipImpactSFX );
		ShipBooster.SetBoostStereoPan( collisionNormal.x, audioEvent );
		// Above 150 forward speed the ship keeps 85% of it, e.g. 200 becomes 170.
		if( m_velocityLastFrame.z > 150.0f )
		{
			GameEventManager.Instance.CameraShakeDirectional( 35.0f, collisionNormal );
			ReduceVelocityInstantly( 0.85f );
		}

		m_booster.OnObstacleCollision( this, collision );
		m_transmission.StopSlipstream();
	}


	private void OnCollisionExit( Collision collision )
	{
		if( !this.enabled )
		{
			return;
		}
		// Stop repeating SFX
		Singleton<AudioManager>.Instance.StopManagedSFX( Singleton<FRAudioLibrary>.Instance.ShipScrapeSFX, true );
	}


	private void OnCollisionStay( Collision collision )
	{
		if( !this.enabled )
		{
			return;
		}
		Vector3 normal = CalculateSummedNormal( collision );

		if( Mathf.Abs( normal.x ) < 0.6f )
		{			
			return;
		}

		// Reduce z velocity
		ReduceVelocity( normal.z );

		GameEventManager.Instance.CameraShakeDirectional( 5.5f, normal );

		// Activate Sparks if the normal indicate a scrape, otherwise a normal bounce
		if( normal.y < 0.9f )
		{
			if( normal.x > 0 )
			{
				for( int i = 0; i < 2; ++i )
				{
					Ship.Instance.Effects.LeftSparks[i].Play();
				}
				// The third spark plays for moderately angled scrapes (z between -0.8 and -0.3) or
				// any backward-facing scrape while steering into that side.
				if( ( normal.z > -0.8f && normal.z < -0.3f ) || ( normal.z < 0 && m_movement.IsLeftDown ) )
				{
					// Activate the third left spark on heavier impact
					Ship.Instance.Effects.LeftSparks[2].Play();
				}


			}
			else if( normal.x < 0 )
			{
				for( int i = 0; i < 2; ++i )
				{
					Ship.Instance.Effects.RightSparks[i].Play();
				}
				if( ( normal.z > -0.8f && normal.z < -0.3f ) || ( normal.z < 0 && m_movement.IsRightDown ) )
				{
					// Activate the third right spark on heavier impact
					Ship.Instance.Effects.RightSparks[2].Play();
				}


			}
			// How intense the scrape is has to be considered
			var audioEvent = Singleton<AudioManager>.Instance.PlayManagedSFX( Singleton<FRAudioLibrary>.Instance.ShipScrapeSFX, true );
			ShipBooster.SetBoostStereoPan( normal.x, audioEvent );
		}
		m_booster.OnObstacleCollision( this, collision );
	}


	private void ReduceVelocityInstantly( float percentageReduction )
	{
		m_movement.SetForwardVelocity( m_movement.Velocity.z * percentageReduction );
	}

	/// <summary>
	/// Below 50 forward speed no drag is added. Otherwise the backward force runs from 300 to 350
	/// with |z|, e.g. z = -0.5 gives 325.
	/// </summary>
	private void ReduceVelocity( float normalZ )
	{
		float minVelocity = 50f;
		if( m_movement.Velocity.z > minVelocity )
		{
			normalZ = Mathf.Abs( normalZ );
			m_movement.AccumulatedForces += -transform.forward * Mathf.Lerp( 300f, 350f, normalZ );
		}	
		
	}


	private bool CheckCrash( Vector3 collisionNormal )
	{
		return collisionNormal.z <= -0.75f;
	}


	/// <summary>
	/// Opposing normals cancel. A zero sum stays zero after normalizing and fails every threshold,
	/// so such a contact is ignored.
	/// </summary>
	private Vector3 CalculateSummedNormal( Collision collision )
	{
		Vector3 normal = Vector3.zero;

		foreach( ContactPoint contact in collision.contacts )
		{
			normal += contact.normal;
		}

		return normal.normalized;
	}
}

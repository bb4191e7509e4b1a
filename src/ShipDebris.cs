using UnityEngine;

/// <summary>
/// On spawn, this blows the debris rigidbodies apart and gives them the ship's current skin
/// materials.
/// </summary>
public class ShipDebris : MonoBehaviour
{
	// PARAMETERS

	public float minForce = 100;

	public float maxForce = 250;

	public float minRadius = 5;

	public float maxRadius = 10;

	public float upwardsModifier = 4;

	public float radiusOffset = -1.5f;

	// FUNCTIONS

	private void Awake()
	{
		Explode();
		SetSkinMaterials();
	}

	// Grant easy test
	private void Update()
	{
		if( Input.GetKeyUp( KeyCode.Space ) )
		{
			Explode();
		}
	}


	/// <summary>
	/// Switches default materials to selected skin materials
	/// </summary>
	private void SetSkinMaterials()
	{
		Material frameworkMaterial	= Game.Instance.Ship.FrameworkRenderer.sharedMaterial;
		Material panelMaterial		= Game.Instance.Ship.PanelsRenderer.sharedMaterial;

		// Debris materials are matched by shader: parts using the ship's framework shader or the
		// skin panel shader get the ship's own materials.
		int frameworkID		= frameworkMaterial.shader.GetInstanceID();
		int panelsID		= MelriLor.Core.Singleton<SkinManager>.Instance.PanelsShader.GetInstanceID();

		Renderer[] renderers = GetComponentsInChildren<Renderer>( true );
		for( int r = 0; r < renderers.Length; ++r )
		{
			Renderer renderer = renderers[ r ];
			// sharedMaterials returns a copy of the array, so the edits take effect only through
			// the assignment after the loop.
			Material[] materials = renderer.sharedMaterials;

			for( int i = 0; i < materials.Length; ++i )
			{
				if( materials[ i ] == null )
				{
					// This can happen when debris scene is broken, eg, when a shader is missing
					continue;
				}

				if( materials[ i ].shader.GetInstanceID() == frameworkID )
				{
					materials[ i ] = frameworkMaterial;
				}
				else if( materials[ i ].shader.GetInstanceID() == panelsID )
				{
					materials[ i ] = panelMaterial;
				}
			}

			renderer.sharedMaterials = materials;
		}
	}


	/// <summary>
	/// Executes an explosion using the debris rigidbodies
	/// </summary>
	public void Explode()
	{
		// Only rigidbodies are children.
		Rigidbody[] bodies = GetComponentsInChildren<Rigidbody>();

		for( int i = 0; i < bodies.Length; i++ )
		{
			// The centre sits radiusOffset along forward, so -1.5 puts it 1.5 behind.
			// VelocityChange ignores each body's mass.
			bodies[ i ].AddExplosionForce
			(
				Random.Range( minForce, maxForce ),									// Determine force
				transform.position + (transform.forward * radiusOffset),			// Move object
				Random.Range( minRadius, maxRadius ),								// Determine radius
				upwardsModifier,													// Effect the Y axis
				ForceMode.VelocityChange											// How force is applied
			);
		}
	}
}

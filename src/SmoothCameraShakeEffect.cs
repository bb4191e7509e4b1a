using UnityEngine;
public class SmoothCameraShakeEffect : CameraShakeEffect 
{
	private float scale_factor_x;
	private float scale_factor_y;
	/// <summary>
	/// A per-second rate. Each update multiplies magnitude by 1 - damping * delta, so 2 at 0.016 s
	/// gives 0.968.
	/// </summary>
	private float damping; 
	private float min_cutoff;
	private float speed;

	private float shake_magnitude;
	private float shake_timer_x;
	private float shake_timer_y;

	public SmoothCameraShakeEffect (float scale_factor_x, float scale_factor_y, float damping, float min_cutoff, float speed)
	{
		this.scale_factor_x = scale_factor_x;
		this.scale_factor_y = scale_factor_y;
		this.damping = damping;
		this.min_cutoff = min_cutoff;
		this.speed = speed;

		shake_magnitude = 0;
		shake_translation = new Vector3(0, 0, 0);
		shake_timer_x = 0;
		shake_timer_y = 0;
	}

	public override void Shake (float magnitude)
	{
		// can only shake if the magnitude is equal or greater than the current one
		if (magnitude < shake_magnitude)
			return;

		// A weaker shake never replaces a stronger running one, and an equal one restarts it.
		shake_magnitude = magnitude;
		shake_translation = Vector3.zero;
		
		// Random start phases make each shake begin at a different point on the sine waves.
		shake_timer_x = Random.Range(0.0f, 1.0f);
		shake_timer_y = Random.Range(0.0f, 1.0f);
	}

	public override bool Update (float delta_time)
	{
		// if not currenting shaking return immediately
		if (shake_magnitude == 0)
			return true;

		// damp the magnitude
		shake_magnitude = shake_magnitude * (1.0f - damping * delta_time);
				
		// if below the min cutoff then turn off shake
		if (shake_magnitude < min_cutoff)
		{
			shake_magnitude = 0.0f;
			return true;
		}

		// calculate the usual move timer
		shake_timer_x += delta_time * speed;
		// Y runs at 90% of x's speed, so the axes drift out of phase instead of tracing a line.
		shake_timer_y += delta_time * (speed * 0.9f);

		// calculate the actual shake offset
		float offset_x = Mathf.Sin(shake_timer_x) * shake_magnitude * scale_factor_x; 
		float offset_y = Mathf.Sin(shake_timer_y) * shake_magnitude * scale_factor_y; 

		shake_translation = new Vector3(offset_x, offset_y, 0);
		// The rotation reuses the offsets as Euler degrees, scaled by 2.5.
		shake_rotation = Quaternion.Euler(shake_translation * 2.5f);

		// return not done
		return false;
	}
}

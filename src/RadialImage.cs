/*
 * Moves EndTarget around a circle of Radius to the angle of fillAmount, turned by PointOffset
 * half-turns.
 */
using UnityEngine;

using UnityEngine.UI;

public class RadialImage : Image
{
	public Image EndTarget;
	public float Radius;

	[Range(0.0f, 2.0f)]
	public float PointOffset;

	void Update()
	{
		if(EndTarget != null)
		{
			float theta = fillAmount * Mathf.PI * 2;

			float x = Mathf.Cos(theta + Mathf.PI * PointOffset);
			float y = Mathf.Sin(theta + Mathf.PI * PointOffset);

			EndTarget.transform.localPosition = new Vector3(x, y, 0f) * Radius;
		}
	}
}

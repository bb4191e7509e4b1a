// Stands in for Time of Day's TOD_Sky: keeps its date, place and modes, and works out the sun's
// zenith angle from them (nothing is drawn).
using System;
using UnityEngine;

public class TOD_Sky : MonoBehaviour
{
	public TOD_CycleParameters Cycle = new TOD_CycleParameters();
	public TOD_WorldParameters World = new TOD_WorldParameters();
	public TOD_AmbientParameters Ambient = new TOD_AmbientParameters();
	public TOD_FogParameters Fog = new TOD_FogParameters();
	public TOD_ColorSpaceType ColorSpace;
	public TOD_ColorRangeType ColorRange;

	// Degrees between the zenith and the sun.
	public float SunZenith
	{
		get
		{
			int dayOfYear = new DateTime(Cycle.Year, Cycle.Month, Cycle.Day).DayOfYear;
			float declination = -23.44f * Mathf.Cos(Mathf.Deg2Rad * 360f / 365f * (dayOfYear + 10));
			float solarHour = Cycle.Hour - World.UTC + World.Longitude / 15f;
			float hourAngle = 15f * (solarHour - 12f);
			float latitude = World.Latitude * Mathf.Deg2Rad;
			declination *= Mathf.Deg2Rad;
			float cosZenith = Mathf.Sin(latitude) * Mathf.Sin(declination)
				+ Mathf.Cos(latitude) * Mathf.Cos(declination) * Mathf.Cos(hourAngle * Mathf.Deg2Rad);
			return Mathf.Acos(Mathf.Clamp(cosZenith, -1f, 1f)) * Mathf.Rad2Deg;
		}
	}
}

// Stands in for Time of Day's parameter groups of TOD_Sky.
using System;

[Serializable]
public class TOD_CycleParameters
{
	public float Hour = 12f;
	public int Day = 1;
	public int Month = 1;
	public int Year = 2000;
}

[Serializable]
public class TOD_WorldParameters
{
	public float Latitude;
	public float Longitude;
	public float UTC;
}

[Serializable]
public class TOD_AmbientParameters
{
	public TOD_AmbientType Mode;
}

[Serializable]
public class TOD_FogParameters
{
	public TOD_FogType Mode;
}

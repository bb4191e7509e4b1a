// Stands in for Time of Day's enums (the values the game sets).
public enum TOD_ColorSpaceType
{
	Linear,
}

public enum TOD_ColorRangeType
{
	HDR,
	LDR,
}

public enum TOD_AmbientType
{
	None,
}

public enum TOD_FogType
{
	None,
}

/// <summary>
/// Where in the game a native ad is shown.
/// </summary>
public enum NativeAdLocation
{
	None,
	Garage,
}

/// <summary>
/// The image size of a native ad: phones and tablets each use their own.
/// </summary>
public enum NativeAdSize
{
	None,
	Phone,
	Tablet,
}

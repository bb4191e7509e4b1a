// Stands in for Steamworks.NET's EResult (the values the game checks).
namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultInvalidParam = 8,
	}
}

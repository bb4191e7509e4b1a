// Stands in for Steamworks.NET's SteamUtils.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static uint GetAppID()
		{
			return SteamClient.AppId;
		}
	}
}

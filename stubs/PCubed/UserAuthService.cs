// Stand-in for the PCubed SDK: one way a user signs in (anonymous "guid", "facebook", ...).
namespace MelriLor.PCubed
{
	public class UserAuthService
	{
		public UserAuthService(string type, string id, string token)
		{
			Type = type;
			ID = id;
			Token = token;
		}

		public string Type { get; private set; }
		public string ID { get; private set; }
		public string Token { get; private set; }
	}
}

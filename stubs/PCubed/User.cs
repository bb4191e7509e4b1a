// Stand-in for the PCubed SDK: a user account as the client sees it.
using System.Collections.Generic;

namespace MelriLor.PCubed
{
	public class User
	{
		public const string AnonymousType = "guid";

		private List<UserAuthService> m_authServices = new List<UserAuthService>();

		public User(string type, string id, string token)
		{
			AddAuthService(type, id, token);
		}

		public string Alias { get; set; }
		public long PCubedID { get; internal set; }
		public bool IsAuthenticated { get; internal set; }

		public bool IsAnonymous
		{
			get { return PrimaryAuthService.Type == AnonymousType; }
		}

		public UserAuthService PrimaryAuthService
		{
			get { return m_authServices[0]; }
		}

		public List<UserAuthService> AllAuthServices
		{
			get { return m_authServices; }
		}

		public void AddAuthService(string type, string id, string token)
		{
			m_authServices.RemoveAll(s => s.Type == type);
			m_authServices.Add(new UserAuthService(type, id, token));
		}
	}
}

// Stands in for Steamworks.NET's CGameID: a game's 64-bit id (an app's id is its app id).
namespace Steamworks
{
	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(uint nAppID)
		{
			m_GameID = nAppID;
		}

		public static explicit operator CGameID(ulong value)
		{
			return new CGameID { m_GameID = value };
		}

		public static explicit operator ulong(CGameID gameID)
		{
			return gameID.m_GameID;
		}

		public static bool operator ==(CGameID x, CGameID y)
		{
			return x.m_GameID == y.m_GameID;
		}

		public static bool operator !=(CGameID x, CGameID y)
		{
			return !(x == y);
		}

		public override bool Equals(object other)
		{
			return other is CGameID && this == (CGameID)other;
		}

		public override int GetHashCode()
		{
			return m_GameID.GetHashCode();
		}
	}
}

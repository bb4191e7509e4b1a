// Stands in for Rewired's ReInput: the players whose input the console start feeds.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
	public static class ReInput
	{
		public class PlayerHelper
		{
			private readonly List<Player> m_players = new List<Player>();

			public Player GetPlayer(int playerId)
			{
				while (m_players.Count <= playerId)
				{
					m_players.Add(new Player());
				}
				return m_players[playerId];
			}

			internal void EndFrame()
			{
				foreach (Player player in m_players)
				{
					player.EndFrame();
				}
			}

			internal void Clear()
			{
				foreach (Player player in m_players)
				{
					player.Clear();
				}
			}
		}

		private static readonly PlayerHelper s_players = new PlayerHelper();

		static ReInput()
		{
			PlayerLoop.FrameEnded += s_players.EndFrame;
			PlayerLoop.Resetting += s_players.Clear;
		}

		public static PlayerHelper players
		{
			get { return s_players; }
		}
	}
}

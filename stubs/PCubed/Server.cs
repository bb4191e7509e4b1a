// Stand-in for the PCubed game server: users, leaderboards, messages, remote configs, reward claims and
// cloud saves, kept in PCubedServer.json under the persistent data folder and seeded from stubs/PCubed/server.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelriLor.Core;
using MelriLor.PCubed.Services;

namespace MelriLor.PCubed
{
	internal class Server
	{
		const string FileName = "PCubedServer.json";
		const long DayMs = 24L * 60 * 60 * 1000;
		const string LeaderboardNameKey = "LeaderboardName";

		static Server s_current;

		static Server()
		{
			UnityEngine.PlayerLoop.Resetting += () => s_current = null;
		}

		readonly string m_path;
		readonly Dictionary<string, object> m_state;

		public static Server Current
		{
			get
			{
				string path = Path.Combine(UnityEngine.Application.persistentDataPath, FileName);
				if (s_current == null || s_current.m_path != path)
				{
					s_current = new Server(path);
				}
				return s_current;
			}
		}

		public static long Now
		{
			get { return (long)(DateTime.UtcNow - Helpers.EpochTimeStamp).TotalMilliseconds; }
		}

		Server(string path)
		{
			m_path = path;
			if (File.Exists(path))
			{
				m_state = (Dictionary<string, object>)JSON.Deserialise(File.ReadAllText(path));
				return;
			}

			string seed = Path.Combine(AppContext.BaseDirectory, "stubs", "PCubed", "server.json");
			m_state = (Dictionary<string, object>)JSON.Deserialise(File.ReadAllText(seed));
			long now = Now;
			m_state["NextUserID"] = 100000L;
			foreach (Dictionary<string, object> user in List("Users"))
			{
				user["PCubedID"] = NextUserID();
				user["Auth"] = new List<object>();
			}
			foreach (Dictionary<string, object> message in List("Messages"))
			{
				if (message.ContainsKey("Days"))
				{
					message["Expiry"] = now + (long)(Number(message["Days"]) * DayMs);
				}
			}
			foreach (Dictionary<string, object> config in Dict(m_state, "Configs").Values)
			{
				foreach (string key in config.Keys.ToList())
				{
					config[key] = config[key] as string ?? JSON.Serialise(config[key]);
				}
			}
			m_state["Boards"] = new Dictionary<string, object>();
			m_state["Rewards"] = new Dictionary<string, object>();
			Save();
		}

		#region Users
		public User Login(string type, string id, string token)
		{
			Dictionary<string, object> user = FindUser(type, id);
			if (user == null && type == User.AnonymousType)
			{
				user = new Dictionary<string, object>();
				user["PCubedID"] = NextUserID();
				user["Alias"] = string.Empty;
				user["Auth"] = new List<object> { Auth(type, id, token) };
				List("Users").Add(user);
				Save();
			}
			else if (user == null || (string)AuthOf(user, type)["Token"] != token)
			{
				return null;
			}
			return ToUser(user);
		}

		// Adds a sign-in service to a user, as their primary one; a service already tied to another user logs in as that one.
		public User SignInWith(long userId, string type, string id, string token)
		{
			Dictionary<string, object> owner = FindUser(type, id);
			if (owner != null)
			{
				AuthOf(owner, type)["Token"] = token;
			}
			else
			{
				owner = FindUser(userId);
				((List<object>)owner["Auth"]).Insert(0, Auth(type, id, token));
			}
			Save();
			return ToUser(owner);
		}

		public User SetAlias(long userId, string alias)
		{
			Dictionary<string, object> user = FindUser(userId);
			user["Alias"] = alias;
			Save();
			return ToUser(user);
		}

		public void StoreCloudSave(long userId, Dictionary<string, object> data)
		{
			FindUser(userId)["CloudSave"] = data;
			Save();
		}

		// The user's cloud save as the server sends it (JSON), or null if they have none.
		public Dictionary<string, object> LoadCloudSave(long userId)
		{
			object data;
			return FindUser(userId).TryGetValue("CloudSave", out data) ? (Dictionary<string, object>)JSON.Deserialise(JSON.Serialise(data)) : null;
		}

		User ToUser(Dictionary<string, object> record)
		{
			List<object> auths = (List<object>)record["Auth"];
			Dictionary<string, object> primary = (Dictionary<string, object>)auths[0];
			User user = new User((string)primary["Type"], (string)primary["ID"], (string)primary["Token"]);
			foreach (Dictionary<string, object> auth in auths.Skip(1))
			{
				user.AddAuthService((string)auth["Type"], (string)auth["ID"], (string)auth["Token"]);
			}
			user.PCubedID = Convert.ToInt64(record["PCubedID"]);
			user.Alias = (string)record["Alias"];
			user.IsAuthenticated = true;
			return user;
		}

		Dictionary<string, object> FindUser(long userId)
		{
			return List("Users").Cast<Dictionary<string, object>>().FirstOrDefault(u => Convert.ToInt64(u["PCubedID"]) == userId);
		}

		Dictionary<string, object> FindUser(string type, string id)
		{
			return List("Users").Cast<Dictionary<string, object>>().FirstOrDefault(u => AuthOf(u, type) != null && (string)AuthOf(u, type)["ID"] == id);
		}

		static Dictionary<string, object> AuthOf(Dictionary<string, object> user, string type)
		{
			return ((List<object>)user["Auth"]).Cast<Dictionary<string, object>>().FirstOrDefault(a => (string)a["Type"] == type);
		}

		static Dictionary<string, object> Auth(string type, string id, string token)
		{
			return new Dictionary<string, object> { { "Type", type }, { "ID", id }, { "Token", token } };
		}

		long NextUserID()
		{
			long id = Convert.ToInt64(m_state["NextUserID"]);
			m_state["NextUserID"] = id + 1;
			return id;
		}
		#endregion

		#region Messages
		public List<Message> GetMessages(long userId)
		{
			SettleExpiredBoards();
			long now = Now;
			List<object> read = ReadList(userId);
			List<Message> messages = new List<Message>();
			foreach (Dictionary<string, object> record in List("Messages"))
			{
				if (record.ContainsKey("User") && Convert.ToInt64(record["User"]) != userId)
				{
					continue;
				}
				string guid;
				long expiry;
				Dictionary<string, object> data = Instance(record, now, out guid, out expiry);
				if (expiry > now && !read.Contains(guid))
				{
					object payload;
					record.TryGetValue("Payload", out payload);
					messages.Add(new Message(guid, (int)Number(record["Type"]), data, payload as IDictionary<string, object>, expiry));
				}
			}
			return messages;
		}

		public void MarkRead(long userId, string guid)
		{
			List<object> read = ReadList(userId);
			if (!read.Contains(guid))
			{
				read.Add(guid);
				Save();
			}
		}

		List<object> ReadList(long userId)
		{
			Dictionary<string, object> user = FindUser(userId);
			if (!user.ContainsKey("Read"))
			{
				user["Read"] = new List<object>();
			}
			return (List<object>)user["Read"];
		}

		// The message as it stands now: a repeating one ("Repeat" days) is a new message, with its own
		// leaderboard, in each period since the epoch.
		static Dictionary<string, object> Instance(Dictionary<string, object> record, long now, out string guid, out long expiry)
		{
			Dictionary<string, object> data = Copy(record["Data"]);
			guid = (string)record["GUID"];
			if (!record.ContainsKey("Repeat"))
			{
				expiry = Convert.ToInt64(record["Expiry"]);
				return data;
			}
			long period = (long)(Number(record["Repeat"]) * DayMs);
			long index = now / period;
			guid += "-" + index;
			expiry = (index + 1) * period;
			if (data.ContainsKey(LeaderboardNameKey))
			{
				data[LeaderboardNameKey] = data[LeaderboardNameKey] + "-" + index;
			}
			return data;
		}
		#endregion

		#region Leaderboards
		public Error PostScore(long userId, string name, long score, string metaData)
		{
			SettleExpiredBoards();
			Dictionary<string, object> board = Board(name);
			if (board == null || Convert.ToInt64(board["Expiry"]) <= Now)
			{
				return Error.Unknown;
			}
			List<object> scores = (List<object>)board["Scores"];
			Dictionary<string, object> entry = scores.Cast<Dictionary<string, object>>().FirstOrDefault(s => Convert.ToInt64(s["User"]) == userId);
			if (entry == null)
			{
				entry = new Dictionary<string, object> { { "User", userId }, { "Score", 0L } };
				scores.Add(entry);
			}
			if (score > Convert.ToInt64(entry["Score"]))
			{
				entry["Score"] = score;
				entry["MetaData"] = metaData;
				entry["Time"] = Now;
				Save();
			}
			return Error.NoError;
		}

		// The top scores, or a window of scores around the user's own.
		public List<LeaderboardScore> GetScores(long userId, string name, bool top, int count)
		{
			SettleExpiredBoards();
			Dictionary<string, object> board = Board(name);
			if (board == null)
			{
				return null;
			}
			List<Dictionary<string, object>> ranked = Ranked(board);
			int start = 0;
			int own = ranked.FindIndex(s => Convert.ToInt64(s["User"]) == userId);
			if (!top && own >= 0)
			{
				start = Math.Max(0, Math.Min(own - count / 2, ranked.Count - count));
			}
			List<LeaderboardScore> scores = new List<LeaderboardScore>();
			for (int i = start; i < ranked.Count && i < start + count; ++i)
			{
				long user = Convert.ToInt64(ranked[i]["User"]);
				scores.Add(new LeaderboardScore(user, (string)FindUser(user)["Alias"], Convert.ToInt64(ranked[i]["Score"]), i + 1));
			}
			return scores;
		}

		// A board exists once its announcement is current; the seeded players' scores are on it from the start.
		Dictionary<string, object> Board(string name)
		{
			Dictionary<string, object> boards = Dict(m_state, "Boards");
			if (boards.ContainsKey(name))
			{
				return (Dictionary<string, object>)boards[name];
			}
			long now = Now;
			foreach (Dictionary<string, object> record in List("Messages"))
			{
				string guid;
				long expiry;
				Dictionary<string, object> data = Instance(record, now, out guid, out expiry);
				object boardName;
				if (expiry > now && data.TryGetValue(LeaderboardNameKey, out boardName) && (string)boardName == name)
				{
					List<object> scores = new List<object>();
					foreach (Dictionary<string, object> user in List("Users").Cast<Dictionary<string, object>>().Where(u => u.ContainsKey("Score")))
					{
						scores.Add(new Dictionary<string, object> { { "User", user["PCubedID"] }, { "Score", user["Score"] }, { "Time", now } });
					}
					Dictionary<string, object> board = new Dictionary<string, object>();
					board["Expiry"] = expiry;
					board["Rewards"] = data["Rewards"];
					board["Results"] = record.ContainsKey("Results") ? record["Results"] : new Dictionary<string, object>();
					board["Scores"] = scores;
					boards[name] = board;
					Save();
					return board;
				}
			}
			return null;
		}

		static List<Dictionary<string, object>> Ranked(Dictionary<string, object> board)
		{
			return ((List<object>)board["Scores"]).Cast<Dictionary<string, object>>()
				.OrderByDescending(s => Convert.ToInt64(s["Score"])).ThenBy(s => Convert.ToInt64(s["Time"])).ToList();
		}

		// When a board has expired, each player on it who reached a reward tier gets a reward and a message to claim it.
		void SettleExpiredBoards()
		{
			long now = Now;
			foreach (KeyValuePair<string, object> pair in Dict(m_state, "Boards"))
			{
				Dictionary<string, object> board = (Dictionary<string, object>)pair.Value;
				if (board.ContainsKey("Settled") || Convert.ToInt64(board["Expiry"]) > now)
				{
					continue;
				}
				board["Settled"] = true;
				List<Dictionary<string, object>> ranked = Ranked(board);
				List<object> tiers = (List<object>)board["Rewards"];
				for (int i = 0; i < ranked.Count; ++i)
				{
					long userId = Convert.ToInt64(ranked[i]["User"]);
					int tier = TierIndex(tiers, i + 1);
					if (tier < 0 || ((List<object>)FindUser(userId)["Auth"]).Count == 0)
					{
						continue;
					}
					Dictionary<string, object> tierData = (Dictionary<string, object>)tiers[tier];
					string rewardId = Guid.NewGuid().ToString("N");
					object rewards = tierData["rewards"];
					Dict(m_state, "Rewards")[rewardId] = new Dictionary<string, object> { { "User", userId }, { "Items", new List<object> { rewards as string ?? JSON.Serialise(rewards) } } };

					Dictionary<string, object> data = Copy(board["Results"]);
					data["Version"] = 1L;
					data["type"] = 1L;
					data["reward_id"] = rewardId;
					data["reward_content"] = rewards;
					data["rank"] = (long)(i + 1);
					data["score"] = ranked[i]["Score"];
					data["tier"] = (long)(tier + 1);
					data["partition"] = tierData.ContainsKey("partition") ? tierData["partition"] : 0L;

					Dictionary<string, object> message = new Dictionary<string, object>();
					message["GUID"] = "result-" + pair.Key + "-" + userId;
					message["Type"] = 0L;
					message["User"] = userId;
					message["Expiry"] = now + 7 * DayMs;
					message["Data"] = data;
					List("Messages").Add(message);
				}
				Save();
			}
		}

		// Tiers cover ranks min_rank..max_rank; the last one also every rank below it.
		static int TierIndex(List<object> tiers, int rank)
		{
			for (int i = 0; i < tiers.Count; ++i)
			{
				Dictionary<string, object> tier = (Dictionary<string, object>)tiers[i];
				long min = Convert.ToInt64(tier["min_rank"]);
				long max = Convert.ToInt64(tier["max_rank"]);
				if (rank >= min && (rank <= max || i == tiers.Count - 1))
				{
					return i;
				}
			}
			return -1;
		}
		#endregion

		#region Rewards and configs
		public Reward ClaimReward(long userId, string rewardId)
		{
			object found;
			Dictionary<string, object> reward = Dict(m_state, "Rewards").TryGetValue(rewardId, out found) ? (Dictionary<string, object>)found : null;
			if (reward == null || Convert.ToInt64(reward["User"]) != userId || reward.ContainsKey("Claimed"))
			{
				return null;
			}
			reward["Claimed"] = Now;
			Save();
			return new Reward(((List<object>)reward["Items"]).Cast<string>());
		}

		public Dictionary<string, RemoteConfigResource> GetConfigs()
		{
			Dictionary<string, RemoteConfigResource> configs = new Dictionary<string, RemoteConfigResource>();
			foreach (KeyValuePair<string, object> pair in Dict(m_state, "Configs"))
			{
				configs[pair.Key] = new RemoteConfigResource(pair.Key, ((Dictionary<string, object>)pair.Value).ToDictionary(p => p.Key, p => (string)p.Value));
			}
			return configs;
		}
		#endregion

		void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(m_path));
			File.WriteAllText(m_path, JSON.Serialise(m_state));
		}

		List<object> List(string key)
		{
			return (List<object>)m_state[key];
		}

		static Dictionary<string, object> Dict(Dictionary<string, object> parent, string key)
		{
			return (Dictionary<string, object>)parent[key];
		}

		static double Number(object value)
		{
			return Convert.ToDouble(value);
		}

		static Dictionary<string, object> Copy(object tree)
		{
			return (Dictionary<string, object>)JSON.Deserialise(JSON.Serialise(tree));
		}
	}
}

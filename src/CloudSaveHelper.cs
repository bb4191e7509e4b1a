using System;
using System.Collections.Generic;
using System.Text;
using MelriLor.Core;
using Profile;

/// <summary>
/// Reads the summary of a saved game from the player's profile or from a copy of its key/value store.
/// </summary>
public static class CloudSaveHelper
{
	// The KeyValueStorage keys the profile keeps these values under.
	private const string LevelKey = "Player_Level";
	private const string ExperienceKey = "Player_Exp";
	private const string SoftCurrencyKey = "Player_SoftCurrency";
	private const string HardCurrencyKey = "Player_HardCurrency";
	private const string TokensKey = "Player_Tokens";
	private const string GreatestDistanceKey = "greatest_distance";

	public static ConflictedCloudSave GenerateClientConflictInfo()
	{
		ConflictedCloudSave save = new ConflictedCloudSave();
		save.Level = PlayerProfile.Experience.CurrentLevel;
		save.Experience = PlayerProfile.Experience.Experience;
		save.SoftCurrency = PlayerProfile.SoftCurrency.Current;
		save.HardCurrency = PlayerProfile.HardCurrency.Current;
		save.Tokens = PlayerProfile.Tokens.Current;
		save.GreatestDistance = PlayerProfile.GameStatistics.GreatestDistance;
		return save;
	}

	// values: key -> value of a saved key/value store (numbers or their text).
	public static ConflictedCloudSave GenerateConflictInfo(IDictionary<string, object> values)
	{
		ConflictedCloudSave save = new ConflictedCloudSave();
		save.Level = ReadInt(values, LevelKey, 1);
		save.Experience = ReadInt(values, ExperienceKey, 0);
		save.SoftCurrency = ReadInt(values, SoftCurrencyKey, 0);
		save.HardCurrency = ReadInt(values, HardCurrencyKey, 0);
		save.Tokens = ReadInt(values, TokensKey, 0);
		save.GreatestDistance = ReadInt(values, GreatestDistanceKey, 0);
		return save;
	}

	// The values a KeyValueStorage journal file ends with (one JSON command a line: ["set", key, value] or
	// ["remove", key]; a plain value is written as [type tag, value]).
	public static Dictionary<string, object> ReadJournal(byte[] bytes)
	{
		Dictionary<string, object> values = new Dictionary<string, object>();
		foreach (string line in Encoding.UTF8.GetString(bytes).Split('\n'))
		{
			List<object> command = line.Trim().Length > 0 ? JSON.Deserialise(line) as List<object> : null;
			if (command == null || command.Count < 2)
			{
				continue;
			}
			string key = command[1] as string;
			if (key == null)
			{
				continue;
			}
			if ("set".Equals(command[0]) && command.Count == 3)
			{
				List<object> tagged = command[2] as List<object>;
				values[key] = tagged != null && tagged.Count == 2 && tagged[0] is string ? tagged[1] : command[2];
			}
			else if ("remove".Equals(command[0]))
			{
				values.Remove(key);
			}
		}
		return values;
	}

	private static int ReadInt(IDictionary<string, object> values, string key, int defaultValue)
	{
		object value;
		if (!values.TryGetValue(key, out value) || value == null)
		{
			return defaultValue;
		}
		try
		{
			return Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
		}
		catch (Exception e)
		{
			if (!(e is FormatException || e is InvalidCastException || e is OverflowException))
			{
				throw;
			}
			return defaultValue;
		}
	}
}

// Stand-in for the PCubed SDK: reading values out of server data trees, and epoch times.
using System;
using System.Collections.Generic;

namespace MelriLor.PCubed
{
	public static class Helpers
	{
		public static readonly DateTime EpochTimeStamp = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static DateTime EpochTimeToUTCTime(long seconds)
		{
			return EpochTimeStamp.AddSeconds(seconds);
		}

		public static bool TryGetTypedValue<T>(IDictionary<string, object> data, string key, out T value)
		{
			return TryGetTypedValue(data, key, default(T), out value);
		}

		public static bool TryGetTypedValue<T>(IDictionary<string, object> data, string key, T defaultValue, out T value)
		{
			object found;
			if (data != null && data.TryGetValue(key, out found) && found is T)
			{
				value = (T)found;
				return true;
			}
			value = defaultValue;
			return false;
		}

		public static bool TryGetNumericValue<T>(IDictionary<string, object> data, string key, T defaultValue, out T value)
		{
			object found;
			if (data != null && data.TryGetValue(key, out found) && IsNumber(found))
			{
				value = (T)Convert.ChangeType(found, typeof(T));
				return true;
			}
			value = defaultValue;
			return false;
		}

		static bool IsNumber(object value)
		{
			return value is long || value is int || value is double || value is float || value is decimal || value is short || value is byte || value is ulong || value is uint;
		}
	}
}

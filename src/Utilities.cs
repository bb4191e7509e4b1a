using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Text formatting and null-safe UI helpers shared by the screens.
/// </summary>
public static class Utilities
{
	private const string DistanceUnit = "m";

	public static string FormatCurrency(int amount)
	{
		return amount.ToString("N0", CultureInfo.InvariantCulture);
	}

	public static string FormatDistance(int distance)
	{
		return distance.ToString("N0", CultureInfo.InvariantCulture);
	}

	public static string FormatDistanceWithMeasurement(int distance)
	{
		return FormatDistance(distance) + DistanceUnit;
	}

	// Appends the distance with its unit without making new strings (called every frame of a run).
	public static void FormatDistanceLong(ref StringBuilder builder, int distance)
	{
		if (distance < 0)
		{
			builder.Append('-');
			distance = -distance;
		}

		int divisor = 1;
		while (distance / divisor >= 1000)
		{
			divisor *= 1000;
		}

		builder.Append(distance / divisor);
		while (divisor > 1)
		{
			distance %= divisor;
			divisor /= 1000;
			int group = distance / divisor;
			builder.Append(',');
			if (group < 100) builder.Append('0');
			if (group < 10) builder.Append('0');
			builder.Append(group);
		}
		builder.Append(DistanceUnit);
	}

	public static string FormatRank(int rank)
	{
		return rank.ToString("N0", CultureInfo.InvariantCulture);
	}

	// "1d 02:03:04" / "02:03:04"; compact keeps the two largest units: "1d 2h", "2h 3m", "3m 4s".
	public static string FormatExpiryTime(int seconds, bool compact)
	{
		if (seconds < 0)
		{
			seconds = 0;
		}

		int days = seconds / 86400;
		int hours = (seconds / 3600) % 24;
		int minutes = (seconds / 60) % 60;
		int secs = seconds % 60;

		if (compact)
		{
			if (days > 0) return string.Format("{0}d {1}h", days, hours);
			if (hours > 0) return string.Format("{0}h {1}m", hours, minutes);
			return string.Format("{0}m {1}s", minutes, secs);
		}

		string time = string.Format("{0:00}:{1:00}:{2:00}", hours, minutes, secs);
		return days > 0 ? days + "d " + time : time;
	}

	public static void SetText(Text text, string value)
	{
		if (text != null)
		{
			text.text = value;
		}
	}

	public static void SetImage(Image image, Sprite sprite)
	{
		if (image != null)
		{
			image.sprite = sprite;
		}
	}

	public static void ToggleObject(GameObject obj, bool active)
	{
		if (obj != null && obj.activeSelf != active)
		{
			obj.SetActive(active);
		}
	}

	// Silences the listeners set on an event (e.g. while code changes an InputField's text).
	public static void DisableEventListeners(UnityEventBase unityEvent)
	{
		for (int i = 0; i < unityEvent.GetPersistentEventCount(); i++)
		{
			unityEvent.SetPersistentListenerState(i, UnityEventCallState.Off);
		}
	}

	public static void EnableEventListeners(UnityEventBase unityEvent)
	{
		for (int i = 0; i < unityEvent.GetPersistentEventCount(); i++)
		{
			unityEvent.SetPersistentListenerState(i, UnityEventCallState.RuntimeOnly);
		}
	}
}

/*
 * Holds a day-count constant and an empty send-completion callback.
 */
using UnityEngine;
using MelriLor.Core;

public class PCubedMessageSender : Singleton<PCubedMessageSender>
{
	const int ExiryDays = 14;

	public void MessageSent(bool success, long two)
	{
	}
}

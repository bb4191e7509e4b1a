/*
 * Keeps a notification badge in line with the inbox's unread count, refreshing on enable and on
 * each inbox refresh while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;

public class ShowUnreadMessageCounter : MonoBehaviour 
{
	public GameObject Notification = null;

	void OnEnable()
	{
		InboxManager.MessagesRefreshedEvent += UpdateUnread;
		UpdateUnread();
	}

	void OnDisable()
	{
		InboxManager.MessagesRefreshedEvent -= UpdateUnread;

	}

	public void UpdateUnread()
	{
		int numUnread = InboxManager.Instance.NumUnreadMessages();
		// While offline the badge keeps its previous state.
		if (NetworkState.IsOnline)
		{
			Notification.SetActive(numUnread != 0);
		}
	}
}

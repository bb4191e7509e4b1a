/*
 * Wraps one inbox message, built either from a server Message or locally from a type, title and
 * text. For a server message, the Data dictionary supplies the title, text, version, action and
 * parameters, image URL and display type. The constructors derive the display flags (hidden,
 * immediate, persistent, online-only, expiring) from the message type and Data. HasExpired and
 * DoRemoveMessage later combine those flags with read state and server time, and FlagMessageAsRead
 * reports reads through MessagingService. Messages sort by a fixed type priority, then with the
 * later expiry first, and LoadImage fetches an optional picture asynchronously into
 * DownloadedTexture.
 */
using MelriLor;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MelriLor.PCubed;
using MelriLor.PCubed.Services;
using Inbox;

public class GameMessage : IComparable
{
	// PCube message properties
	private Message m_pCubedMsg;
	/// <summary>
	/// Set only from the Data ImageURL entry. LoadImage skips the download when it is null or
	/// empty.
	/// </summary>
	private string m_imageURL;
	
	public GameMessageType Type { get; protected set; }
	public GameMessageAction Action { get; protected set; }
	public int ActionParamInt { get; protected set; }
	public string ActionParamString { get; protected set; }
	public string Title { get; protected set; }
	public string Text { get; protected set; }
	public string GUID { get; protected set; }
	public int Version { get; protected set; }
	public IDictionary<string, System.Object> Data
	{
		get
		{
			return m_pCubedMsg != null ? m_pCubedMsg.Data : null;
		}
	}
	public List<GameReward> Rewards { get; set; }
	public bool IsRead { get; protected set; }
	public bool HasExpired
	{
		get
		{
			if (CanExpire == false)
				return false;

			return GetTimeRemaining() <= 0;
		}
	}
	public bool PersistentUntilExpiry { get; protected set; }
	public bool CanExpire { get; protected set; }
	public bool ActivatesImmediately { get; protected set; }
	public bool HideMessage { get; protected set; }
	public bool OnlineRequired { get; protected set; }
	/// <summary>
	/// Expiry in Unix epoch seconds, converted from the server's milliseconds in the Message
	/// constructor.
	/// </summary>
	public long ExpiryTime { get; protected set; }
	public Texture2D DownloadedTexture { get; protected set; }
	
	public bool HasPayload
	{
		get
		{
			return m_pCubedMsg != null && m_pCubedMsg.PayloadDescription != null;
		}
	}
	public PayloadDescription PayloadDescription
	{
		get
		{
			return HasPayload ? m_pCubedMsg.PayloadDescription : null;
		}
	}
	
	/// <summary>
	/// Sort priority: types earlier in this list sort first, and types not listed sort after every
	/// listed one.
	/// </summary>
	private  List<GameMessageType> m_gameMessageTypeOrder = new List<GameMessageType>()
	{ 
		GameMessageType.AppAnnouncement,
		GameMessageType.CustomerSupport,
		GameMessageType.WelcomeReward,
		GameMessageType.SkinReward,
		GameMessageType.LeaderboardReward
	};

	int IComparable.CompareTo(System.Object otherObject)
	{
		// The cast throws InvalidCastException when the other object is not a GameMessage.
		GameMessage otherMessage = (GameMessage)otherObject;
		int thisIndex = m_gameMessageTypeOrder.IndexOf(this.Type);
		int otherIndex = m_gameMessageTypeOrder.IndexOf(otherMessage.Type);
		
		// Example: AppAnnouncement (index 0) against LeaderboardReward (index 4) gives -1, so the
		// announcement comes first. Sale (unlisted, -1) against CustomerSupport (1) would give -1
		// by index, so the -1 checks below return 1 and push the unlisted type last. Equal
		// indices, including two unlisted types, fall through to the expiry comparison.
		int typeCompare = thisIndex.CompareTo(otherIndex);
		if (typeCompare == 0)
		{
			// The operands are swapped so that the message expiring later sorts first.
			return otherMessage.ExpiryTime.CompareTo(this.ExpiryTime);
		}
		else
		{
			if (thisIndex == -1)
			{
				return 1;
			}
			else if (otherIndex == -1)
			{
				return -1;
			}
			return typeCompare;
		}
	}

	public GameMessage()
	{
	}
	
	public GameMessage(GameMessageType messageType, string title, string text)
	{
		this.Type = messageType;
		this.Title = title;
		this.Text = text;
		// Welcome message
		if (messageType == GameMessageType.WelcomeReward) 
		{
			// Only WelcomeReward gets a GUID, which is the enum's numeric value as a string. Other
			// types keep a null GUID and every flag false. CanExpire false means HasExpired never
			// turns true for the welcome message.
			GUID = ((int)messageType).ToString();
			
			PersistentUntilExpiry = false;
			ActivatesImmediately = false;
			OnlineRequired = false;
			HideMessage = false;
			CanExpire = false;
			m_pCubedMsg = null;
		}
	}
	public GameMessage(Message pCubedMessage, GameMessageType messageType)
	{
		m_pCubedMsg = pCubedMessage;
		Type = messageType;
		
		// Pull out details from the message
		GUID = pCubedMessage.GUID;
		IsRead = false;
		DownloadedTexture = null;
		
		// The placeholder is passed to the lookup as its default.
		string title = "[TEMP] Title";
		Helpers.TryGetTypedValue(Data, GameMessageConstants.Title, title, out title);
		Title = title;
		
		string text = "[TEMP] Message";
		Helpers.TryGetTypedValue(Data, GameMessageConstants.Text, text, out text);
		Text = text;
		
		
		// Starts at InboxManager.InvalidMsgVersion so that a message without a Version entry can
		// be recognised. A warning is logged in that case.
		int version = InboxManager.InvalidMsgVersion;
		if (!Helpers.TryGetNumericValue(m_pCubedMsg.Data, GameMessageConstants.Version, version, out version))
		{
			MelriLor.Core.Log.Warning("Message has no version! GUID:" + GUID);	
		}
		Version = version;
		// Server expiry is in milliseconds, and integer division gives whole seconds: 90500
		// becomes 90.
		ExpiryTime = m_pCubedMsg.ExpiryTime / 1000;
		
		
		// Every server-backed message can expire, unlike the welcome message.
		CanExpire = true;
		
		int actionValue = 0;
		Helpers.TryGetNumericValue(Data, GameMessageConstants.CustomAction, actionValue, out actionValue);	
		// Numbers outside the known action range become GameMessageAction.None.
		Action = ActionHelper.GetMessageAction(actionValue);
		
		int intParam = 0;
		Helpers.TryGetNumericValue(Data, GameMessageConstants.ParamInt, intParam, out intParam);	
		ActionParamInt = intParam;	
		
		string stringParam = string.Empty;
		Helpers.TryGetTypedValue(Data, GameMessageConstants.ParamString, out stringParam);
		ActionParamString = stringParam;
		
		m_imageURL = string.Empty;
		Helpers.TryGetTypedValue(Data, GameMessageConstants.ImageURL, out m_imageURL);
		
		int type = 0;
		Helpers.TryGetNumericValue(Data, GameMessageConstants.Type, type, out type);	
		// A display type of 0, which is also the default passed to the lookup, makes the message
		// hidden and immediately activated. Sale messages get both flags whatever the type value.
		HideMessage = (type == 0) ? true : false;
		ActivatesImmediately = (type == 0) ? true : false;
		HideMessage |= (Type == GameMessageType.Sale);
		ActivatesImmediately |= (Type == GameMessageType.Sale);
		
		// Persistent messages survive being read and are removed only once expired; see
		// DoRemoveMessage.
		PersistentUntilExpiry = (Type == GameMessageType.AppAnnouncement || Type == GameMessageType.MapSeedAnnouncement || Type == GameMessageType.LeaderboardAnnouncement || Type == GameMessageType.Sale || Type == GameMessageType.AdCampaign) ? true : false;
		OnlineRequired = (Type == GameMessageType.CustomerSupport || Type == GameMessageType.LeaderboardReward) ? true : false;
	}

	public int GetTimeRemaining()
	{
		TimeService timeService = CoreObjectManager.ServiceManager.GetService<TimeService>();
		// Converts the epoch-second expiry to UTC and subtracts TimeService's computed server
		// time.
		TimeSpan timeRemaining = Helpers.EpochTimeToUTCTime(ExpiryTime) - timeService.ComputedCurrentServerTime;
		
		// The result is truncated to whole seconds and clamped at 0, and HasExpired turns true
		// once it reaches 0.
		return Mathf.Max(0, (int)timeRemaining.TotalSeconds);
	}
	
	public void FlagMessageAsRead()
	{
		IsRead = true;
		// Only non-persistent messages are reported as read to the messaging service.
		if (!PersistentUntilExpiry)
			MarkPCubedRead();
	}
	public virtual void MarkPCubedRead()
	{
		if (m_pCubedMsg != null)
		{
			MessagingService messagingService = CoreObjectManager.ServiceManager.GetService<MessagingService>();
			messagingService.MarkMessageRead(m_pCubedMsg, null);
		}
	}
	
	public bool DoRemoveMessage()
	{
		// A message is removed when it has expired, or when it has been read and is not
		// persistent. A read persistent message stays until it expires.
		return (HasExpired || (PersistentUntilExpiry == false && IsRead));
	}
	
	public void LoadImage()
	{
		if (!string.IsNullOrEmpty(m_imageURL)) 
		{
			WWW www = new WWW(m_imageURL);
			// GameMessage is not a MonoBehaviour, so the coroutine runs on the InboxManager
			// singleton. DownloadedTexture stays null until the coroutine finishes.
			MelriLor.Core.Singleton<InboxManager>.Instance.StartCoroutine(GetWWWImage(www));
		}
	}
	
	public IEnumerator GetWWWImage(WWW www)
	{
		// Wait for download to complete
		yield return www;
		
		// assign texture
		if (string.IsNullOrEmpty(www.error))
		{
			// The texture is assigned only on success. On failure it stays null and an error type
			// is logged.
			DownloadedTexture = www.texture;
		}
		else
		{
			ErrorTypes.LogError(PCubedErrorType.DownloadingImageFailed);
		}
		// The request is disposed after either outcome, so the caller must not use this WWW again.
		www.Dispose();
	}
	
	public override string ToString()
	{
		// This calls GetTimeRemaining, so it needs TimeService available, just as HasExpired does.
		return String.Format("Message - Type: {0}, Action: {1}, GUID: {2}, Title: {3}, Message: {4}, Expiry: {5}, HideMessage: {6}, ActivatesImmediately: {7}",
			Type.ToString(), Action.ToString(), GUID, Title, Text, Utilities.FormatExpiryTime(GetTimeRemaining(), false), HideMessage, ActivatesImmediately);
	}
}

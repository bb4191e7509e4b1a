/*
 * Displays one inbox message as a list entry with a title, body, button label and optional expiry
 * countdown. When its button is pressed, it applies the message's effect through InboxManager.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIInboxEntry : MonoBehaviour
{
    [SerializeField]
    Text m_titleText = null;
    [SerializeField]
    Text m_text = null;
    [SerializeField]
    Text m_buttonText = null;
    [SerializeField]
    Text m_expiryTimer = null;
    [SerializeField]
    Button m_collectButton = null;

    GameMessage m_gameMessage = null;

    [Header("Localise")]
    public string MessageTitleKey = "ID_LB_CONGRATULATIONS";
    public string MessageKey = "ID_INBOX_REWARD_TITLE";
    public string PrizeOpenKey = "ID_INBOX_REWARD_MESSAGE";
    public string OpenKey = "ID_INBOX_READ";

    public Button CollectButton { get { return m_collectButton; } }

    public void Populate(GameMessage gameMessage)
    {
        m_gameMessage = gameMessage;

        // The timer's parent object is shown only for messages that can expire.
        if (m_expiryTimer != null)
            m_expiryTimer.transform.parent.gameObject.SetActive(m_gameMessage.CanExpire);

        // Leaderboard rewards use the fixed localisation keys set on this component instead of the
        // message's own title and text.
        if(gameMessage.Type == Inbox.GameMessageType.LeaderboardReward)
        {
            PopulateTextObjects(MessageTitleKey, MessageKey, PrizeOpenKey);
        }
        else
        {
            PopulateTextObjects(gameMessage.Title, gameMessage.Text, OpenKey);
        }
    }

    /// <summary>
    /// Every string, including the message title and text, goes through UILocalise; unassigned Text
    /// fields are skipped.
    /// </summary>
    void PopulateTextObjects(string title, string message, string button)
    {
        if (m_titleText != null)
            m_titleText.text = UILocalise.GetLocalizedString(title);
        if (m_text != null)
            m_text.text = UILocalise.GetLocalizedString(message);
        if (m_buttonText != null)
            m_buttonText.text = UILocalise.GetLocalizedString(button);

    }

    /// <summary>
    /// Rewritten on every frame from the message's remaining time.
    /// </summary>
    void Update()
    {
        if (m_expiryTimer != null)
            m_expiryTimer.text = Utilities.FormatExpiryTime(m_gameMessage.GetTimeRemaining(), false);
    }

	public void OnButtonPress( )
	{
		// ApplyMessageEffect ignores messages already flagged read, so presses after that do
		// nothing.
		MelriLor.Core.Singleton<InboxManager>.Instance.ApplyMessageEffect( m_gameMessage );
	}
}

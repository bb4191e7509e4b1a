/*
 * Lets a controller action press the Button on this object: each frame, when the named Rewired
 * action goes down for player 0, the button's click event is invoked. Nothing fires while an
 * object in the exception list is selected, while a UI or popup transition is running, or while
 * the button is not interactable.
 */
using UnityEngine;
using Rewired;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class ButtonListener : MonoBehaviour 
{
	public bool m_isBackButton = false;
	public string m_ButtonEvent = "CancelIOS";
	public string m_ButtonEventTV = "Pause";
	public string m_rewiredAction = string.Empty;
    public bool m_isTogglable;
	public List<Selectable> ExceptionList;

	private Player m_player;

	void Awake()
	{
		m_player = ReInput.players.GetPlayer(0);
	}

	void Update()
	{
		// If the currently selected UI object is in the exception list, the whole frame is
		// skipped.
		if (ExceptionList != null && ExceptionList.Count > 0)
		{
			GameObject g = EventSystem.current.currentSelectedGameObject;

			if (g != null)
			{
				for (int i = 0; i < ExceptionList.Count; ++i)
				{
					if (ExceptionList[i] != null && ExceptionList[i].gameObject == g)
					{
						return;
					}
				}
			}
		}
			
		// An empty action name turns the listener off completely.
		if (!string.IsNullOrEmpty(m_rewiredAction) && m_player.GetButtonDown(m_rewiredAction))
		{
			Button button = gameObject.GetComponent<Button>();

			if (button != null)
			{
				if (UIController.Instance.Transitioner.IsTransitioning || PopupManager.Instance.IsTransitioning)
				{
					return;
				}

				if (button.IsInteractable() && button.onClick != null)
				{
					button.onClick.Invoke();

				}
			}

		}
	}
}

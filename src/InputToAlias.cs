/*
 * Binds a UI InputField to the player's alias. It fills the field from the profile on enable and
 * after login, sanitises each edit, and at end of input either saves a valid alias through
 * UserAlias or restores the stored one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InputField))]
public class InputToAlias : MonoBehaviour
{
	public bool PrePopulate = true;
	public bool OpenKeyboardOnEnable = false;
	public Selectable SelectAfterEdit;

	public bool IsNameValid { get; set; }

	public string InputText
	{
		get { return m_inputfield != null ? m_inputfield.text : string.Empty; }
		set
		{
			if (m_inputfield != null)
			{
				// The assignment is bracketed by disabling and re-enabling listeners on
				// onValueChange, so setting the text from code is kept apart from user edits.
				Utilities.DisableEventListeners(m_inputfield.onValueChange);
				m_inputfield.text = value;
				m_userText.text = value;
				Utilities.EnableEventListeners(m_inputfield.onValueChange);
			}
		}
	}

	private Text m_userText;
	private InputField m_inputfield;

	void Awake()
	{
		m_inputfield = GetComponent<InputField>();
		m_userText = m_inputfield.textComponent;
	}

	void Start()
	{
		if (OpenKeyboardOnEnable)
		{
			OpenKeyboard();
		}
	}

	void OnEnable()
	{
		// Listen For New User's Auto Profile Login
		FRPCubedManager.PCubedLoggedInEvent += this.UserLoggedIn;

		if (PrePopulate && !string.IsNullOrEmpty(Profile.PlayerProfile.PCubed.Alias))
		{
			InputText = Profile.PlayerProfile.PCubed.Alias;
			ValidateAlias();
		}

		if (OpenKeyboardOnEnable)
		{
			OpenKeyboard();
		}
	}

	void OnDisable()
	{
		FRPCubedManager.PCubedLoggedInEvent -= this.UserLoggedIn;
	}

	void UserLoggedIn()
	{
		if (!string.IsNullOrEmpty(Profile.PlayerProfile.PCubed.Alias))
		{
			InputText = Profile.PlayerProfile.PCubed.Alias;
			ValidateAlias();
		}
	}

	public void OpenKeyboard()
	{
		m_inputfield.ActivateInputField();
		m_inputfield.Select();
	}

	private void ValidateAlias()
	{
		string alias = InputText;
		string sanitisedString = UserAlias.SanitiseAlias(alias);

		if (sanitisedString != alias)
		{
			InputText = sanitisedString;
		}

		IsNameValid = !string.IsNullOrEmpty(InputText);
	}

	public void OnInputChanged()
	{
		ValidateAlias();
	}

	public void EndInput()
	{
		ValidateAlias();

		if (IsNameValid)
		{
			UserAlias.Instance.ChangeAlias(InputText);
		}
		else if (PrePopulate)
		{
			InputText = Profile.PlayerProfile.PCubed.Alias;
		}
		
		if (SelectAfterEdit != null)
		{
			EventSystem eventSystem = EventSystem.current;
			if (!eventSystem.alreadySelecting)
			{
				eventSystem.SetSelectedGameObject(null);
				// Clearing the selection first makes the target get selected again even if it
				// already was; this is skipped while the EventSystem is already selecting.
				eventSystem.SetSelectedGameObject(SelectAfterEdit.gameObject);
			}
		}
	}
}

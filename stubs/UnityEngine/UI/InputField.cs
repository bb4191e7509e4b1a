// Stand-in for UnityEngine.UI.InputField (Unity 5.0 names): text typed in, shown on textComponent;
// a change raises onValueChange, leaving the field raises onEndEdit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField] Text m_TextComponent;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] protected string m_Text = "";
		[SerializeField] OnChangeEvent m_OnValueChange = new OnChangeEvent();
		[SerializeField] SubmitEvent m_EndEdit = new SubmitEvent();

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); } }
		public OnChangeEvent onValueChange { get { return m_OnValueChange; } set { m_OnValueChange = value; } }
		public SubmitEvent onEndEdit { get { return m_EndEdit; } set { m_EndEdit = value; } }
		public bool isFocused { get; private set; }

		public string text
		{
			get { return m_Text; }
			set
			{
				value = value ?? "";
				if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
					value = value.Substring(0, m_CharacterLimit);
				if (m_Text == value)
					return;
				m_Text = value;
				if (m_TextComponent != null)
					m_TextComponent.text = m_Text;
				m_OnValueChange.Invoke(m_Text);
			}
		}

		public void ActivateInputField()
		{
			if (IsActive() && IsInteractable())
				isFocused = true;
		}

		public void DeactivateInputField()
		{
			if (!isFocused)
				return;
			isFocused = false;
			m_EndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData)
		{
			base.OnSelect(eventData);
			ActivateInputField();
		}

		public override void OnDeselect(BaseEventData eventData)
		{
			DeactivateInputField();
			base.OnDeselect(eventData);
		}
	}
}

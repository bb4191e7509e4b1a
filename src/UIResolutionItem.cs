/*
 * Shows one screen resolution in the settings list. Setup stores width and height, renders them as
 * "1280 x 720" style text and tints icon and text with OnColor or OffColor. OnClicked relies on
 * Setup, because it calls the stored SettingsScreen to open the options list or to apply this
 * entry.
 */
using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

public class UIResolutionItem : MonoBehaviour
{
	public Color OnColor;
	public Color OffColor;
	
	public Image UiResoIcon;
	public Text UiResoText;
	public bool opensResolutionOptions = false;

	private SettingsScreen m_settings;
	private int m_width, m_height;

	// ----------------------------------

	public void Setup(SettingsScreen settings, int width, int height, bool on)
	{
		m_settings = settings;
		m_width = width;
		m_height = height;

		SetColorTo(on);
		UpdateUI();
	}

	public void OnClicked()
	{
		if(opensResolutionOptions)
			m_settings.OnResolutionsOptionsClicked();
		else
			m_settings.SetResolutionTo(this);
	}

	public void SetColorTo(bool on)
	{
		UiResoIcon.color = on? OnColor : OffColor;
		UiResoText.color = on? OnColor : OffColor;
	}

	public int GetWidth()
	{
		return m_width;
	}

	public int GetHeight()
	{
		return m_height;
	}

	private void UpdateUI()
	{
		UiResoText.text = m_width.ToString() + " x " + m_height.ToString();
	}
}

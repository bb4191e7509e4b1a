using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MelriLor.Core;
using MelriLor.Advertising;
using Data;

/// <summary>
/// A basic UI for displaying a NativeAd.
/// </summary>
public class UINativeAd : MonoBehaviour {
	[SerializeField]
	private NativeAdSize m_tabletSize;
	[SerializeField]
	private NativeAdSize m_phoneSize;
	[SerializeField]
	private Text m_title;
	[SerializeField]
	private Text m_text;
	[SerializeField]
	private Text m_buttonTitle;
	[SerializeField]
	protected Image m_image;
	[SerializeField]
	protected Button m_button;

	private string m_deepLink = string.Empty;
	private Sprite m_sprite;
	/// <summary>
	/// Populate the UI with information from a NativeAd.
	/// </summary>
	/// <param name="ad">Ad.</param>
	public virtual void Populate(NativeAd ad){
		if(ad == null){
			Log.Debug("Cannot populate UI with an invalid native ad!");
			return;
		}
		SetText(m_title, ad.Title, ad);
		SetText(m_text, ad.Text, ad);
		SetText(m_buttonTitle, ad.ButtonTitle, ad);
		m_deepLink = ad.DeepLink;

		if(m_button != null){
			// disable the button if no deep link is set
			m_button.interactable = !string.IsNullOrEmpty(m_deepLink);
			m_button.gameObject.SetActive(m_button.interactable);
		}

		// The resource size depends on the device type; if the ad has no texture of that size, the
		// whole UI is reset and hidden.
		NativeAdSize adSize = Parameters.IsTablet ? m_tabletSize : m_phoneSize;
		Texture2D texture = ad.GetTextureResource(adSize);
		if(texture != null && m_image != null){
			// Reactivated here because Reset deactivates this object.
			gameObject.SetActive(true);
			// Only sprites this component created are destroyed; the texture belongs to the ad and
			// is kept.
			if(m_sprite != null){
				Destroy(m_sprite);
			}
			// The sprite covers the whole texture, with a centred pivot.
			m_image.sprite = m_sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			m_image.gameObject.SetActive(true);
		}else{
			// This also clears the texts set above.
			Reset();
		}	
	}
	/// <summary>
	/// Resets the UI.
	/// </summary>
	public virtual void Reset(){
		// Hides this object first, then clears its contents.
		gameObject.SetActive(false);
		// No ad is needed here because empty text returns before the ad is read.
		SetText(m_title, string.Empty);
		SetText(m_text, string.Empty);
		SetText(m_buttonTitle, string.Empty);
		m_deepLink = string.Empty;
		if(m_image != null){
			m_image.gameObject.SetActive(false);
		}
		if(m_button != null){
			m_button.gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Sets Text from either NativeAd Ad data or from string tables.
	/// </summary>
	/// <param name="textObj">Text object.</param>
	/// <param name="text">Text.</param>
	/// <param name="ad">Ad.</param>
	private void SetText(Text textObj, string text, NativeAd ad = null){
		if(textObj == null){
			return;
		}
		if(string.IsNullOrEmpty(text)){
			textObj.text = string.Empty;
			return;
		}
		// Non-empty text needs a non-null ad, since its string updates are read here.
		textObj.text = GetLocalisedString(text, ad.LocalisedStringUpdates);
	}
	/// <summary>
	/// Given a string returns a string table entry or a locally updated NativeAd string entry.
	/// </summary>
	/// <returns>The localised string.</returns>
	/// <param name="key">Key.</param>
	/// <param name="stringUpdates">String updates.</param>
	/// <remarks>
	/// This method checks for matching keys in the following order:
	/// Current language set on the device.
	/// Current language update check.
	/// Current language string table.
	/// English language update check.
	/// The key itself if no matches are found.
	/// </remarks>
	private string GetLocalisedString(string key, List<LocalisedStringUpdate> stringUpdates) {
		// find the current device language
		string currentLanguage = Database.Instance.GetData<StringTableData>().GetCurrentLanguage();
		// get any string updates in the players language
		string update = GetLocalisedStringUpdate(key, stringUpdates, currentLanguage);
		if(update != null){
			return update;
		}
		// check for a match in the player language string table
		update = UILocalise.GetLocalizedString(key);
		// The string table returns the key itself when it has no entry; if the device is already
		// English, the English update was checked first, so the search stops here.
		if(update != key || currentLanguage == "english"){
			return update;
		}
		// check the english language string update
		update = GetLocalisedStringUpdate(key, stringUpdates, "english");
		if(update != null){
			return update;
		}
		// fall back to the key
		return key;
	}
	/// <summary>
	/// Gets a localised string update. Returns null if no update matches the key and language.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="stringUpdates">String updates.</param>
	/// <param name="language">Language.</param>
	private string GetLocalisedStringUpdate(string key, List<LocalisedStringUpdate> stringUpdates, string language){
		if(stringUpdates == null){
			return null;
		}
		for(int i = 0; i < stringUpdates.Count; ++i){
			// Only the update's language is lowercased, so the language passed in must be
			// lowercase, like "english"; the first match wins.
			if(stringUpdates[i].Language.ToLower() == language && 
				stringUpdates[i].Key == key){
				return stringUpdates[i].Value;
			}
		}
		return null;
	}
	/// <summary>
	/// Called when the native ad UI which will be the background image has been pressed.
	/// </summary>
	public void _OnClick(){
		// A click does nothing when no deep link is set.
		if(!string.IsNullOrEmpty(m_deepLink)){
			Singleton<DeepLinkManager>.Instance.OpenDeepLink(m_deepLink);
		}
	}
}

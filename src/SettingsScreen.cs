/*
 * Runs the settings menu: account sign-in state, language cycling, force-touch and VR indicators,
 * support and store links, graphics quality and a resolution picker. Awake fills the resolution
 * slots once and subscribes to VR changes, while OnEnable refreshes the labels and indicators each
 * time the screen shows. The resolution picker is a second CanvasGroup cross-faded against the
 * main options by two coroutines sharing m_OnResolutionOptions, and the back button closes that
 * picker before leaving the screen.
 */
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using MelriLor.Core;

public class SettingsScreen : UIScreen
{
	/// <summary>
	/// Number of resolution slots expected as children of resoOpts; the list stops after this many
	/// distinct sizes.
	/// </summary>
	private const int NUM_RESO_OPTIONS = 12;

    /// <summary>
    /// Non-null while the more-games web view is open.
    /// </summary>
    private WebView m_moreGames = null;

	public GameObject FacebookButton;
	public GameObject KiipButton;
	
	public GameObject ForceTouchButton;

	public ForceTouchToggle ForceTouchToggle;
	public AudioToggles AudioToggles;
	public KiipToggle KiipToggle;

	public GameObject VROn;
	public GameObject VROff;

	public UIResolutionItem ResolutionItemInstanceOnSettings;
	public CanvasGroup settingsOpts;
	public CanvasGroup resoOpts;
	public Text qualitySettingsUiText;
	public Text LanguageLabel;

	public GameObject DebugButton;

	protected override void Awake()
	{
		base.Awake();
		InitialiseButtonSFX();

		if(DebugButton != null) { DebugButton.SetActive(false); }

		Game.Instance.VRManager.RegisterForVRSettingsChanges(OnVRSettingsChanged);

		InitializeResolutionOptions();
	}
	/// <summary>
	/// True from the start of an open fade until a close begins; each fade coroutine checks it
	/// after every frame and stops if the other has taken over.
	/// </summary>
	bool m_OnResolutionOptions;
	UIResolutionItem m_currentResolutionItemOn;
	protected override void OnEnable()
	{
		base.OnEnable();
		UpdateFacebookButtonUI();

		// Shown only when the profile has advertising disabled.
		if(KiipButton != null) { KiipButton.SetActive(Profile.PlayerProfile.GameSettings.AdvertisingDisabled); }

		FRPCubedManager.PCubedLoggedInEvent += OnPCubedLoggedIn;

		// With a DisableByPlatform component the button shows only if that component targets iOS
		// and the device supports force touch; otherwise device support alone decides.
		if (ForceTouchButton != null)
		{
			DisableByPlatform platform = ForceTouchButton.GetComponent<DisableByPlatform>();
			if (platform != null)
			{
				ForceTouchButton.SetActive(platform.Platform == DisableByPlatform.Platforms.iOS && ForceTouchManager.Instance.DeviceHasForceTouchSupport);
			}
			else
			{
				ForceTouchButton.SetActive(ForceTouchManager.Instance.DeviceHasForceTouchSupport);
			}
		}

		SetLanguageLabel();

		OnVRSettingsChanged(Game.Instance.VRManager.IsVREnabled);

		UpdateQualitySettingsUIText();
	}

	/// <summary>
	/// Removes the login handler that OnEnable adds; it is not the OnDisable message, so it runs
	/// only when called.
	/// </summary>
	public void Disable()
	{
		FRPCubedManager.PCubedLoggedInEvent -= OnPCubedLoggedIn;
	}

	public void OnPCubedLoggedIn()
	{
		UpdateFacebookButtonUI();
	}

	public void UpdateFacebookButtonUI()
	{
		bool fbLoggedIn = FRPCubedManager.Instance.LoggedInWithFacebook;

		if (FacebookButton != null)
		{
			UnityEngine.UI.Button btn = FacebookButton.GetComponent<UnityEngine.UI.Button>();
			if (btn != null) { btn.interactable = !fbLoggedIn; }

			// The on and off indicators are siblings of the button found by name; on shows while
			// not signed in, off once signed in.
			Transform on = FacebookButton.transform.parent.FindChild("on");
			if (on != null && on.gameObject != null)
			{
				on.gameObject.SetActive(!fbLoggedIn);
			}

			Transform off = FacebookButton.transform.parent.FindChild("off");
			if (off != null && off.gameObject != null)
			{
				off.gameObject.SetActive(fbLoggedIn);
			}
		}
	}

	public void _OnButtonClick_TransitionBack()
	{
		// Back first closes the resolution picker if it is open, so leaving the screen takes a
		// second press.
		if (m_OnResolutionOptions)
		{	
			StartCoroutine(CloseResolutionsScreen());
		}
		else
		{
			HangarController.Instance.EnterHangar();
			UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.GarageScreen);
		}
	}

	public void _OnLanguagePressed()
	{
		// Advances m_overrideLanguageIndex, which the next line reads, so the saved name is the
		// new language.
		Data.StringTableData.SetOverrideLanguage_Next();

		Profile.PlayerProfile.GameSettings.Language = Data.StringTableData.language_data[Data.StringTableData.m_overrideLanguageIndex].language_name;

		SetLanguageLabel();

		LocaliseButtons();
	}

	public void _OnButtonClick_SignInWithFacebook()
	{
		// Sign-in needs a network connection and an existing PCubed login; each missing one shows
		// its own error popup.
		if(NetworkState.CurrentState == NetworkState.Status.Offline) 
		{
			PopupManager.Instance.ShowError(PCubedErrorType.OnlineRequired, null);
			return;
		}

		if(!FRPCubedManager.Instance.LoggedIn) 
		{
			PopupManager.Instance.ShowError(PCubedErrorType.CannotConnectPCubedLogin, null);
			return;
		}

		FRPCubedManager.Instance.SignInWithFacebook();
	}

	public void _OnButtonClick_ContactUs()
	{
		string url = "http://support.studio.example";

		//build up parameter string	
		string param = string.Empty;
		param += "?os=" + WWW.EscapeURL(Parameters.OS);
		param += "&osversion=" + WWW.EscapeURL(Parameters.OsVersion);
		param += "&device=" + WWW.EscapeURL(Parameters.DeviceName);
		param += "&locale=" + WWW.EscapeURL(Parameters.Locale);
		param += "&appname=" + WWW.EscapeURL(MelriLor.Core.Parameters.AppShortName);
		param += "&bundleversion=" + WWW.EscapeURL(Parameters.AppVersion);
		param += "&datetime=" + WWW.EscapeURL(System.DateTime.Now.ToString("dd-MM-yyyy HH:mm"));
		param += "&facebook_connected=" + FRPCubedManager.Instance.LoggedInWithFacebook.ToString();
		param += "&currentid=" + Profile.PlayerProfile.PCubed.PCubedID.ToString();
		Application.OpenURL(url + param);
	}

	public void _OnTermsOfServicePressed()
	{
		Application.OpenURL("http://studio.example/terms-of-use");
	}

	public void _OnCreditsPressed()
	{
		UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward, this, UIController.CreditsScreen);
	}

	public void _OnButtonClick_MoreGames()
	{
		if(NetworkState.CurrentState == NetworkState.Status.Offline) 
		{
			PopupManager.Instance.ShowError(PCubedErrorType.OnlineRequired, null);
			return;
		}

		// Only one web view exists at a time; presses while it is open do nothing until
		// OnMoreGamesClosed disposes and clears it.
		if (m_moreGames == null)
		{
			string fileLocation = Path.Combine(Application.streamingAssetsPath, "CrossClose.png");
			m_moreGames = new WebView(fileLocation);	
			m_moreGames.WebViewClosed += OnMoreGamesClosed;
			// request the moregames url
			m_moreGames.Load(new System.Uri("http://mg.studio.example/moregames/ios?games=FR"));
			m_moreGames.Show();
		}
	}

	public void OnMoreGamesClosed()
	{
		if(m_moreGames != null)
		{
			m_moreGames.Dispose();
			m_moreGames = null;
		}

	}

	public void OnRestorePurchases()
	{
		StorePopup popup = PopupManager.Instance.GetPopup<StorePopup>();
		// Restoring runs only when a StorePopup is available, with its events hooked and the
		// thank-you flag set before the restore starts.
		if(popup != null)
		{
			popup.HookupEvents();
			popup.ShowThankYou = true;
			Store.Instance.RestorePurchases();
		}
	}

	private void SetLanguageLabel()
	{
		if(LanguageLabel != null)
		{
			string label = Data.StringTableData.language_data[Data.StringTableData.m_overrideLanguageIndex].language_name;
			// Underscores become spaces and each word is capitalised, e.g. simplified_chinese
			// shows as Simplified Chinese.
			label = label.Replace('_', ' ');
			label = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(label);
			LanguageLabel.text = label;
		}
	}

	private void LocaliseButtons()
    {
		if(ForceTouchToggle != null) { ForceTouchToggle.Localise(); }
    }

	public void VRPressed()
	{
		Game.Instance.VRManager.OnPauseScreenVRToogle();
	}

	public void OnVRSettingsChanged(bool activated)
	{
		// The summary entry gets SetColorTo(false) while VR is on and true while off;
		// OnResolutionsOptionsClicked also refuses to open the picker in VR.
		if (activated)
		{
			VROn.SetActive(true);
			VROff.SetActive(false);
			ResolutionItemInstanceOnSettings.SetColorTo(false);
		}
		else
		{
			VROn.SetActive(false);
			VROff.SetActive(true);
			ResolutionItemInstanceOnSettings.SetColorTo(true);
		}
	}

	public void OnResolutionsOptionsClicked()
	{
		if (Game.Instance.VRManager.IsVREnabled)
		{
			return;
		}

		StartCoroutine(OpenResolutionsScreen());
	}

	public bool SetResolutionTo(UIResolutionItem item)
	{
		// Returns false and changes nothing when the size already matches the current resolution;
		// otherwise it keeps the fullscreen mode, updates the summary entry and moves the
		// highlight from the previous item to this one.
		UnityEngine.Resolution current = Screen.currentResolution;
		int width = item.GetWidth();
		int height = item.GetHeight();
		if (width == current.width && height == current.height) { return false; } // resolution already selected!

		Screen.SetResolution(width, height, Screen.fullScreen);
		ResolutionItemInstanceOnSettings.Setup(this,width, height, true);
		if (m_currentResolutionItemOn != null) { m_currentResolutionItemOn.SetColorTo(false); }
		m_currentResolutionItemOn = item;
		item.SetColorTo(true);
		return true;
	}

	public void OnQualitySettingsClicked()
	{
		// Steps down one level per click and wraps from the lowest to the highest; with six
		// levels, 0 goes to 5 and 3 goes to 2.
		if (QualitySettings.GetQualityLevel() == 0)
		{
			QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1);
		}
		else
		{
			QualitySettings.DecreaseLevel();
		}

		UpdateQualitySettingsUIText();
	}

	IEnumerator OpenResolutionsScreen()
	{
		if (m_OnResolutionOptions) { yield break; }

		m_OnResolutionOptions = true;

		settingsOpts.interactable = false;
		settingsOpts.blocksRaycasts = false;

		// Fades at 2 alpha per second of unscaled time, so a full cross-fade takes about half a
		// second even while Time.timeScale is 0.
		while (settingsOpts.alpha > 0f)
		{
			yield return null;
			if (!m_OnResolutionOptions) { yield break; } // closed while fading in: the closing fade goes on from here
			settingsOpts.alpha -= 2.0f * Time.unscaledDeltaTime;

			resoOpts.alpha = 1 - settingsOpts.alpha;

		}

		// End values are pinned before the picker is made interactive.
		settingsOpts.alpha = 0f;

		resoOpts.alpha = 1f;
		resoOpts.interactable = true;
		resoOpts.blocksRaycasts = true;


	}

	IEnumerator CloseResolutionsScreen()
	{
		if (!m_OnResolutionOptions) { yield break; }

		m_OnResolutionOptions = false;
		
		// The picker loses input before fading; the main options regain input only at the end.
		resoOpts.interactable = false;
		resoOpts.blocksRaycasts = false;
		while (resoOpts.alpha > 0f)
		{
			yield return null;
			if (m_OnResolutionOptions) { yield break; } // opened again while fading out
			resoOpts.alpha -= 2.0f * Time.unscaledDeltaTime;
			settingsOpts.alpha = 1 - resoOpts.alpha;
		}

		settingsOpts.alpha = 1;

		resoOpts.alpha = 0;
		settingsOpts.interactable = true;
		settingsOpts.blocksRaycasts = true;
	}

	private void InitializeResolutionOptions()
	{
		ResolutionItemInstanceOnSettings.Setup(this, Screen.currentResolution.width, Screen.currentResolution.height, true);

		UnityEngine.Resolution[] resolutions = Screen.resolutions;
		int populated = 0;
		UnityEngine.Resolution latest = resolutions[0];
		for (int i = 0; i < resolutions.Length && populated < NUM_RESO_OPTIONS; i++)
		{
			// Each entry is compared with the last one used, so adjacent repeats of a size
			// collapse; with 800x600, 800x600, 1024x768, two slots fill and slots 2 to 11 are
			// hidden.
			if (i == 0 || latest.width != resolutions[i].width || latest.height != resolutions[i].height)
			{
				UIResolutionItem item = resoOpts.transform.GetChild(populated).GetComponent<UIResolutionItem>();
				if (item != null)
				{
					bool currentlyOn = Screen.currentResolution.width == resolutions[i].width && Screen.currentResolution.height == resolutions[i].height;
					item.Setup(this, resolutions[i].width, resolutions[i].height, currentlyOn);
					// Named by position in Screen.resolutions, not by slot number.
					item.transform.name = "resolution_" + i;
					if (currentlyOn)
					{
						m_currentResolutionItemOn = item;
					}
				}
				latest = resolutions[i];
				populated++;
			}
		}

		// Unused slots are hidden; resoOpts needs at least NUM_RESO_OPTIONS children.
		for (int i = populated; i < NUM_RESO_OPTIONS; ++i)
		{
			resoOpts.transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	void UpdateQualitySettingsUIText()
	{
		qualitySettingsUiText.text = QualitySettings.names[QualitySettings.GetQualityLevel()];
	}
}

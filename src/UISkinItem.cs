/*
 * Shows one skin in the skin list and passes its input to the owning UISkinSelector.
 * PopulateWithSkin stores the skin and selector, fills the name and icon, then calls Refresh.
 * Refresh picks a State and hands it to SetState, which toggles the equipped, locked and prize
 * visuals along with the new-unlock badge and perk icon. Most members dereference Skin, so they
 * expect PopulateWithSkin to have run and UnloadResources not to have run yet.
 */
using UnityEngine;
using UnityEngine.UI;
using Resolution = MelriLor.Core.Resolution;
using UnityEngine.EventSystems;

public class UISkinItem : MonoBehaviour 
{
	private UISkinSelector m_skinSelector = null;

	public Skin Skin { get; private set; }

	public Text Name;
	public Image Icon;
	public GameObject NotificationIcon;

	public GameObject EquippedIcon;
	public GameObject EquippedOutline;
	public GameObject UnequippedIcon;

	public GameObject LockedBackground;
	public GameObject LockedOutline;
	public GameObject LockedText;
	public GameObject LockedFlag;

	public GameObject UnlockInfo;

	public Button SelectButton;

	public GameObject SelectedPerkIconParent;
	public Image SelectedPerkIcon;
	public Image SelectedPerkIconGlow;

	public bool IsUnlocked
	{
		get { return Skin.Unlocked; }
	}

	public bool IsBeingPreviewed
	{
		get
		{
			return Skin == SkinManager.Instance.PreviewingSkin;
		}
	}

	public enum State
	{
		Idle,
		Locked,
		LockedPrize,
		Equipped,
	}

	public void PopulateWithSkin(Skin skin, UISkinSelector skinSelector)
	{
		Skin = skin;
		m_skinSelector = skinSelector;

		Utilities.SetText(Name, UILocalise.GetLocalizedString(Skin.Name));
		Utilities.SetImage(Icon, Skin.Icon.LoadAs<Sprite>());

		Refresh();
	}

	public void Refresh()
	{
		if (Skin == null) { return; }

		NotificationIcon.SetActive(ShipManager.Instance.IsNewlyUnlocked(Skin));

		// Refresh chooses only Idle, Locked or LockedPrize: Idle for an unlocked skin or for the
		// active event's special skin when it carries a perk, LockedPrize for a locked tournament
		// reward, and Locked otherwise.
		State state = State.Locked;

		if (Skin.Unlocked ||
			(SkinEventManager.Instance.IsSkinEventActive &&
			PerkDatabase.Instance.GetPerkByEnum(Skin.Data.Modifier.PerkType) != null &&
			SkinEventManager.Instance.SpecialSkin != null &&
			SkinEventManager.Instance.SpecialSkin.Data == Skin.Data))
		{
			state = State.Idle;
		}
		else if (SkinRewardUtilities.IsTournamentReward(Skin))
		{
			state = State.LockedPrize;
		}

		SetState(state);
	}

	public void UpdateIsNewIcon()
	{
		NotificationIcon.SetActive(ShipManager.Instance.IsNewlyUnlocked(Skin));
	}

	public void SetState(State state)
	{
		UpdateIsNewIcon();
		UpdatePerkModIcon();

		// LockedPrize matches Locked except that it also shows UnlockInfo; Equipped differs from
		// Idle by showing EquippedIcon and hiding UnequippedIcon.
		switch (state)
		{
			case State.Idle:
				EquippedIcon.SetActive(false);
				EquippedOutline.SetActive(true);
				UnequippedIcon.SetActive(true);
				LockedBackground.SetActive(false);
				LockedOutline.SetActive(false);
				LockedText.SetActive(false);
				LockedFlag.SetActive(false);
				UnlockInfo.SetActive(false);
				break;

			case State.Locked:
				EquippedIcon.SetActive(false);
				EquippedOutline.SetActive(false);
				UnequippedIcon.SetActive(false);
				LockedBackground.SetActive(true);
				LockedOutline.SetActive(true);
				LockedText.SetActive(true);
				LockedFlag.SetActive(true);
				UnlockInfo.SetActive(false);
				break;

			case State.LockedPrize:
				EquippedIcon.SetActive(false);
				EquippedOutline.SetActive(false);
				UnequippedIcon.SetActive(false);
				LockedBackground.SetActive(true);
				LockedOutline.SetActive(true);
				LockedText.SetActive(true);
				LockedFlag.SetActive(true);
				UnlockInfo.SetActive(true);
				break;

			case State.Equipped:
				EquippedIcon.SetActive(true);
				EquippedOutline.SetActive(true);
				UnequippedIcon.SetActive(false);
				LockedBackground.SetActive(false);
				LockedOutline.SetActive(false);
                LockedText.SetActive(false);
                LockedFlag.SetActive(false);
                UnlockInfo.SetActive(false);
				break;
		}
	}

	void UpdatePerkModIcon()
	{
		// With a perk, the glow sprite is loaded from Resources under the perk icon's name plus
		// _glow; without one, the whole perk icon group is hidden.
		PerkData mod = PerkDatabase.Instance.GetPerkByEnum(Skin.Data.Modifier.PerkType);
		if (mod != null)
		{
			SelectedPerkIconParent.SetActive(true);
			if (SelectedPerkIcon != null)
			{
				SelectedPerkIcon.sprite = mod.Icon;
			}

			if (SelectedPerkIconGlow != null)
			{
				SelectedPerkIconGlow.sprite = Resources.Load<Sprite>(mod.Icon.name + "_glow");
			}
		}
		else
		{
			SelectedPerkIconParent.SetActive(false);
		}
	}

    public void UnloadResources()
    {
		// Unloads the icon loaded in PopulateWithSkin and clears Skin, after which Refresh returns
		// early.
		if (Skin != null)
		{
			Skin.Icon.Unload();
			Skin = null;
		}
    }
    #region Selections
	public void ControllerHighlight()
	{
        // Forwards the highlight only with controllers enabled and the pointer off UI, so mouse
        // hovering does not trigger it.
        if (!IOSControllerManager.Instance.ControllersEnabled || EventSystem.current.IsPointerOverGameObject())
		{
			return;
		}

		if (m_skinSelector != null)
		{
			m_skinSelector.OnSkinControllerHighlight(this);
		}
    }

	public void OnButtonPressed()
	{
		if (m_skinSelector != null)
		{
			// The preview sound plays only when a selector is set.
			m_skinSelector.OnSkinItemPressed(this);
			AudioManager.Instance.PlayManagedSFX(FRAudioLibrary.Instance.SkinPreview);
		}
    }
    #endregion
}

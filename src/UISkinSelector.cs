/*
 * Keeps the skin list of the current ship and the buttons for the chosen skin, and tracks two
 * items: the equipped one and the one being previewed. Refresh clears both and has ListPopulator
 * rebuild the list. Pressing an item either confirms the equipped skin or calls PreviewSkin, which
 * asks ShipManager for a preview. It then turns on exactly one purchase or equip button according
 * to the skin's pool, its unlock state and the special event. The purchase handlers act on the
 * previewed item, then call SetNextToSelect and Refresh so the rebuilt list selects the bought
 * skin. EquipSkin updates the buttons and UI state, then tells ShipManager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using MelriLor.Core;

public class UISkinSelector : MonoBehaviour
{
    public string FreePerkTextID = "ID_PERKS_FREE_FORMAT";
    public UISkinPopulator ListPopulator;
    public GameObject NotificationIcon;
    public GameObject ActiveButton;
    public GameObject EquipButton;
    public GameObject FastUnlockButton;
    public CurrencyIcon FastUnlockPrice;
    public GameObject IAPButton;
    public Text IAPUnlockPrice;
    public GameObject IAPActiveButton;
    public Text IAPActiveUnlockPrice;
    public GameObject EquipLimitedButton;
    public GameObject ActiveLimitedButton;
    public GameObject FreePerkPanel;
    public Text FreePerkPanelText;
    public Image SelectedPerkIcon;
    public Image SelectedPerkIconGlow;

    /// <summary>
    /// Set by EquipSkin and by pressing the equipped item. OnSkinItemPressed reads its Skin without
    /// a null check, so it is expected to be set once the list is populated.
    /// </summary>
    private UISkinItem m_equippedSkinItem;
    /// <summary>
    /// Set only when ShipManager accepts a preview. Cleared by Refresh, by EquipSkin and by
    /// pressing the equipped item. The purchase and equip buttons act on this item.
    /// </summary>
    private UISkinItem m_previewingSkinItem;
    public Selectable CurrentSelection = null;
    /// <summary>
    /// True only while Populate and CheckNotifications run. EquipSkin reads it to skip focus
    /// changes and the equip sound during list building.
    /// </summary>
    private bool m_isPopulating = false;

    public void Refresh()
    {
        Log.Debug("UISkinSelector - Refresh()");

        // When no skin event is active, a locked skin left on the ship falls back to the default
        // skin. The special skin is the one exception: a locked special skin is kept.
        if (!Singleton<SkinEventManager>.Instance.IsSkinEventActive)
        {
            Skin skin = Singleton<ShipManager>.Instance.CurrentShip.CurrentSkin;

            if (skin != Singleton<SkinEventManager>.Instance.SpecialSkin && !skin.Unlocked)
            {
                Singleton<ShipManager>.Instance.EquipDefaultShipSkin(Singleton<ShipManager>.Instance.CurrentShip);
            }
        }

        // Both item references and the selection are cleared before repopulating, so nothing from
        // the previous list is kept.
        m_equippedSkinItem = null;
        m_previewingSkinItem = null;
        CurrentSelection = null;

        PopulateContent();

        if (ListPopulator != null)
            ListPopulator.RefreshDividers();
    }

    public void RestoreEquippedSkin()
    {
        Singleton<ShipManager>.Instance.RestoreEquippedSkin();
    }

    public void OnSkinEventExpired()
    {
        if (Singleton<SkinEventManager>.Instance.SpecialSkin != null)
        {
            // Comparison uses Skin.Data rather than Skin references. Expiry only matters if the
            // special skin is the one equipped or previewed; the preview is then dropped and the
            // list rebuilt.
            if ((m_equippedSkinItem != null && Singleton<SkinEventManager>.Instance.SpecialSkin.Data == m_equippedSkinItem.Skin.Data) ||
                (m_previewingSkinItem != null && Singleton<SkinEventManager>.Instance.SpecialSkin.Data == m_previewingSkinItem.Skin.Data))
            {
                RestoreEquippedSkin();
                Refresh();
            }
        }
    }

    private void PopulateContent()
    {
        if (ListPopulator != null)
        {
            m_isPopulating = true;
            ListPopulator.Populate(Singleton<ShipManager>.Instance.CurrentShip, this);
            CheckNotifications();
            m_isPopulating = false;

            ListPopulator.RefreshDividers();
        }
        else
            Log.Error("Populator reference is null.");
    }

    void CheckNotifications()
    {
        NotificationIcon.SetActive(ListPopulator.IsShowingNotifications());
    }

    public void UnloadResources()
    {
        if (ListPopulator != null)
        {
            ListPopulator.UnloadResources();
        }
    }

    public void OnShipSwitched()
    {
        Refresh();
    }

    public void OnSkinItemPressed(UISkinItem skinItem)
    {
        if (skinItem == null)
            return;
        
        Skin skin = skinItem.Skin;

        Singleton<ShipManager>.Instance.SetNewlyUnlocked(skin,false);
        skinItem.UpdateIsNewIcon();

        // Pressing the item that is already equipped shows its "active" button and ends any
        // preview. Pressing any other item previews it.
        if (m_equippedSkinItem.Skin == skin)
        {
            bool special = skin.Pool == SkinPool.Special;

            Skin specialSkin = Singleton<SkinEventManager>.Instance.SpecialSkin;

            // Checked in order: unlocked shows Active, the special event skin shows ActiveLimited,
            // and a locked Special-pool skin shows IAPActive.
            if (skin.Unlocked)
            {
                ActiveButton.SetActive(true);
            }
            else if (specialSkin != null && specialSkin.Data == skin.Data)
            {
                ActiveLimitedButton.SetActive(true);
            }
            else if (special && !skin.Unlocked)
            {
                IAPActiveButton.SetActive(true);
            }

            EquipButton.SetActive(false);
            FastUnlockButton.SetActive(false);
            IAPButton.SetActive(false);
            EquipLimitedButton.SetActive(false);

            m_equippedSkinItem = skinItem;
            m_equippedSkinItem.SetState(UISkinItem.State.Equipped);

            // Leaving preview here also restores the equipped skin on the ship, so the model
            // matches the highlighted item.
            if (m_previewingSkinItem != null)
            {
                m_previewingSkinItem.Refresh();
                m_previewingSkinItem = null;

                Singleton<ShipManager>.Instance.RestoreEquippedSkin();
            }
        }
        else
        {
            PreviewSkin(skinItem);
        }

        UpdateModPanel(skin);
    }

    public void OnSkinControllerHighlight(UISkinItem skinItem)
    {
        CurrentSelection = skinItem.SelectButton;
    }

    private void UpdateModPanel(Skin skin)
    {
        PerkData modPerkData = PerkDatabase.Instance.GetPerkByEnum(skin.Modifier.PerkType);
        if (modPerkData != null)
        {
            // FreePerkTextID is a format string. The localized perk name is passed as its
            // argument.
            FreePerkPanelText.text = UILocalise.GetLocalizedString(FreePerkTextID, UILocalise.GetLocalizedString(modPerkData.Name));
            FreePerkPanel.gameObject.SetActive(true);

            if (SelectedPerkIcon != null)
            {
                SelectedPerkIcon.sprite = modPerkData.Icon;
            }
            if (SelectedPerkIconGlow != null)
            {
                // The glow sprite is found by naming convention: the icon's asset name with
                // "_glow" added, loaded from Resources.
                SelectedPerkIconGlow.sprite = Resources.Load<Sprite>(modPerkData.Icon.name + "_glow");
            }
        }
        else
        {
            FreePerkPanel.gameObject.SetActive(false);
        }
    }

    public void PreviewSkin(UISkinItem skinItem)
    {
        Log.Debug("UISkinSelector - PreviewSkin()");

        if (skinItem == null)
        {
            Log.Debug("Item is null");
            return;
        }

        Skin skin = skinItem.Skin;

        skinItem.UpdateIsNewIcon();

        // If ShipManager refuses the preview, the buttons and m_previewingSkinItem stay as they
        // were. Notifications, the mod panel and the selection below still update.
        if (Singleton<ShipManager>.Instance.PreviewSkin(skin))
        {
            m_previewingSkinItem = skinItem;

            Skin specialSkin = Singleton<SkinEventManager>.Instance.SpecialSkin;

            bool isDynamic = skin.Pool == SkinPool.Tournament;
            // Unlike EquipSkin's check, this one also requires the skin event to be active. An
            // expired special skin then falls through to the later branches.
            bool isSpecial = specialSkin != null && (Singleton<SkinEventManager>.Instance.IsSkinEventActive && specialSkin != null && specialSkin.Data == skin.Data);
            bool isIAP = skin.Pool == SkinPool.Special;

            ActiveButton.SetActive(false);
            ActiveLimitedButton.SetActive(false);
            IAPActiveButton.SetActive(false);

            // Toggle payment buttons

            if (isSpecial && !skin.Unlocked)
            {
                FastUnlockButton.SetActive(false);
                IAPButton.SetActive(false);
                EquipLimitedButton.SetActive(true);
                EquipButton.SetActive(false);
            }
            else if (isIAP && !skin.Unlocked && FeatureManager.Instance.IAPStore)
            {
                FastUnlockButton.SetActive(false);
                IAPButton.SetActive(true);
                EquipLimitedButton.SetActive(false);
                EquipButton.SetActive(false);

                StorePopup storePopup = Singleton<PopupManager>.Instance.GetPopup<StorePopup>();

                if (storePopup != null)
                {
                    // Both price labels are set from one product. If the popup or product is
                    // missing, they keep their old text.
                    FRStoreProduct skinProduct = storePopup.GetSkinProduct(skin.Data);

                    if (skinProduct != null)
                    {
                        IAPUnlockPrice.text = skinProduct.DefaultPrice;
                        IAPActiveUnlockPrice.text = skinProduct.DefaultPrice;
                    }
                }
            }
            else if (!isDynamic && !skin.Unlocked)
            {
                FastUnlockButton.SetActive(true);
                IAPButton.SetActive(false);
                EquipLimitedButton.SetActive(false);
                EquipButton.SetActive(false);

                if (isIAP)
                {
                   FastUnlockPrice.SetState(CostType.Token, skin.Price);
                }
                else
                {
                   FastUnlockPrice.SetState(CostType.Premium, skin.Price);
                }
            }
            else if(isDynamic && !skin.Unlocked)
            {
                FastUnlockButton.SetActive(false);
                IAPButton.SetActive(false);
                EquipLimitedButton.SetActive(false);
                EquipButton.SetActive(false);
            }
            else
            {
                FastUnlockButton.SetActive(false);
                IAPButton.SetActive(false);
                EquipLimitedButton.SetActive(false);
                EquipButton.SetActive(true);
            }
        }

        // Update any notifications

        CheckNotifications();

        // Update mod panel

        UpdateModPanel(skin);

        CurrentSelection = skinItem.SelectButton;
    }

    public void EquipSkin(UISkinItem skinItem)
    {
        Log.Debug("UISkinSelector - EquipSkin()");

        if (skinItem == null)
        {
            Log.Debug("Item is null");
            return;
        }

        Skin specialSkin = Singleton<SkinEventManager>.Instance.SpecialSkin;

        bool special = skinItem.Skin.Pool == SkinPool.Special;
        // Here the special-skin match does not depend on the event being active.
        bool isSpecial = specialSkin != null && skinItem.Skin.Data == specialSkin.Data;

        // Reset the new item notification (but not if the player ugrade purchase this skin).
        if (!isSpecial || skinItem.IsUnlocked)
        {
            Singleton<ShipManager>.Instance.SetNewlyUnlocked(skinItem.Skin, false);
        }
        skinItem.UpdateIsNewIcon();

        // Toggle payment buttons
        ActiveButton.SetActive(false);
        ActiveLimitedButton.SetActive(false);
        IAPActiveButton.SetActive(false);

        if (skinItem.Skin.Unlocked)
        {
            ActiveButton.SetActive(true);
        }
        else if (isSpecial)
        {
            ActiveLimitedButton.SetActive(true);
        }
        else if (special && !skinItem.Skin.Unlocked)
        {
            IAPActiveButton.SetActive(true);
        }
        
        EquipButton.SetActive(false);
        FastUnlockButton.SetActive(false);
        IAPButton.SetActive(false);
        EquipLimitedButton.SetActive(false);

        // The old equipped item is refreshed before the field is replaced, so it loses its
        // equipped look.
        if (m_equippedSkinItem != null)
            m_equippedSkinItem.Refresh();

        m_previewingSkinItem = null;

        m_equippedSkinItem = skinItem;
        m_equippedSkinItem.SetState(UISkinItem.State.Equipped);

        CheckNotifications();

        // Execute the equip on the ship manager (so the curren skin gets updated).
        Singleton<ShipManager>.Instance.EquipSkin(skinItem.Skin);

        // Update mod panel

        PerkData modPerkData = PerkDatabase.Instance.GetPerkByEnum(skinItem.Skin.Modifier.PerkType);
        if (modPerkData != null)
        {
            FreePerkPanelText.text = UILocalise.GetLocalizedString(FreePerkTextID, UILocalise.GetLocalizedString(modPerkData.Name));
            FreePerkPanel.gameObject.SetActive(true);

            if (SelectedPerkIcon != null)
            {
                SelectedPerkIcon.sprite = modPerkData.Icon;
            }
            if (SelectedPerkIconGlow != null)
            {
                SelectedPerkIconGlow.sprite = Resources.Load<Sprite>(modPerkData.Icon.name + "_glow");
            }
        }
        else
        {
            FreePerkPanel.gameObject.SetActive(false);
        }

        // Set the current selection to the equip button in any case
        // Do not do it if we are populating the screen
        if (m_isPopulating == false)
        {
            if (skinItem != null)
            {
                Button select = skinItem.SelectButton;
                if (select != null)
                    EventSystem.current.SetSelectedGameObject(select.gameObject);
            }

            // Play the equip sound event
            Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.EquipSkin, false);
        }
    }

    public void OnPurchaseClicked()
    {
        if(m_previewingSkinItem != null)
        {
            StorePopup storePopup = Singleton<PopupManager>.Instance.GetPopup<StorePopup>();
            // Both handlers unsubscribe from both events. Each purchase attempt therefore attaches
            // the pair once, and cancelling does not leave them attached.
            storePopup.HookupEvents();
            storePopup.PurchaseSuccessful += OnPurchaseSuccessful;
            storePopup.PurchaseCancelled += OnPurchaseCancelled;

            storePopup.PurchaseSkinProduct(m_previewingSkinItem.Skin.Data);
        }
        else
        {
            Log.Debug("Can only purchase skins that being previewed!");
        }

        CheckNotifications();
    }

    void OnPurchaseSuccessful()
    {
        StorePopup storePopup = Singleton<PopupManager>.Instance.GetPopup<StorePopup>();
        storePopup.PurchaseSuccessful -= OnPurchaseSuccessful;
        storePopup.PurchaseCancelled -= OnPurchaseCancelled;

        CurrentSelection = null;

        // The next-to-select item is recorded before Refresh, so the rebuilt list selects the
        // purchased skin.
        ListPopulator.SetNextToSelect(m_previewingSkinItem.Skin.Data);

        Refresh();
    }

    void OnPurchaseCancelled()
    {
        StorePopup storePopup = Singleton<PopupManager>.Instance.GetPopup<StorePopup>();
        storePopup.PurchaseSuccessful -= OnPurchaseSuccessful;
        storePopup.PurchaseCancelled -= OnPurchaseCancelled;
    }

    public void OnFastUnlockClick()
    {
        if (m_previewingSkinItem != null)
        {
            // Currency matches the price shown in PreviewSkin: Token for Special-pool skins, the
            // hard (Premium) currency otherwise.
            if (m_previewingSkinItem.Skin.Pool == SkinPool.Special)
                PurchaseManager.Instance.PurchaseItem(m_previewingSkinItem.Skin.Price, PurchaseManager.Currency.Token, OnPurchaseComplete);
            else
                PurchaseManager.Instance.PurchaseItem(m_previewingSkinItem.Skin.Price, PurchaseManager.Currency.Hard, OnPurchaseComplete);

        }
        else
        {
            Log.Debug("Can only purchase skins that being previewed!");
        }

        CheckNotifications();
    }

    // Equip button has been tapped.
    public void OnEquipClick()
    {
        // EquipSkin returns early when nothing is being previewed.
        EquipSkin(m_previewingSkinItem);
    }
    
    public void OnEquipSpecialClick()
    {
        EquipSkin(m_previewingSkinItem);
    }

    private void OnPurchaseComplete(PurchaseManager.Result result)
    {
        if (result == PurchaseManager.Result.Complete)
        {
            // On success the skin is unlocked and the profile saved. The skin data is read for
            // SetNextToSelect before EquipSkin sets m_previewingSkinItem to null.
            Singleton<ShipManager>.Instance.CurrentShip.UnlockSkin(m_previewingSkinItem.Skin, "purchase", false);
            Profile.PlayerProfile.Save();

            CurrentSelection = null;

            // Tell the Populator to set this skin as the next to select.
            ListPopulator.SetNextToSelect(m_previewingSkinItem.Skin.Data);
            EquipSkin(m_previewingSkinItem);

            Refresh();
        }
    }
}

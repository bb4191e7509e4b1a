using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

// The power-ups: the selected one is described and can be upgraded (or unlocked) with its upgrade cost.
public class PowerUpsScreen : UIScreen
{
    [SerializeField]
    private UIPowerUpPopulator m_populator;
    [SerializeField]
    private Text m_title;
    [SerializeField]
    private Text m_description;
    [SerializeField]
    private Text m_statA;
    [SerializeField]
    private Text m_statB;
    [SerializeField]
    private Text m_upgradeDescription;
    [SerializeField]
    private Text m_upgradeCost;
    [SerializeField]
    private Button m_upgradeButton;

    private UIPowerUpItem m_selected;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void SelectPowerUpItem(UIPowerUpItem item)
    {
        bool reselect = item == m_selected;

        if (m_selected != null && !reselect)
        {
            m_selected.SetState(m_selected.Data.Unlocked ? UIPowerUpItem.State.Available : UIPowerUpItem.State.Locked);
        }

        m_selected = item;
        if (item.Data.Unlocked)
        {
            item.SetState(reselect ? UIPowerUpItem.State.Reselect : UIPowerUpItem.State.Selected);
            Profile.PlayerProfile.PowerUpProgress.SelectedPowerUp = item.Data;
        }
        else
        {
            item.SetState(reselect ? UIPowerUpItem.State.LockedReselect : UIPowerUpItem.State.LockedSelected);
        }

        ShowDetails(item.Data);
    }

    public void _Upgrade()
    {
        if (m_selected == null || !CanUpgrade(m_selected.Data))
        {
            return;
        }

        PowerUpUtilities.PurchaseItem(m_selected.Data, OnUpgradePurchased);
    }

    private void OnUpgradePurchased(PurchaseManager.Result result)
    {
        if (result != PurchaseManager.Result.Complete && result != PurchaseManager.Result.CompleteConversion)
        {
            return;
        }

        PowerUpData data = m_selected.Data;
        data.LevelUp();
        Profile.PlayerProfile.PowerUpProgress.Save();
        Profile.PlayerProfile.Save();

        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.PowerUpPurchased);

        m_populator.Refresh();
        m_populator.RefreshNotifications();
        ShowDetails(data);
    }

    // Locked power-ups are unlocked by levelling up, not bought.
    private static bool CanUpgrade(PowerUpData data)
    {
        return data.Unlocked && !data.AtMaxLevel && data.GetUpgradeCostType() != CostType.None;
    }

    private void ShowDetails(PowerUpData data)
    {
        m_title.text = UILocalise.GetLocalizedString(data.Name);
        m_description.text = UILocalise.GetLocalizedString(data.Unlocked ? data.Description : data.LockDescription);
        m_statA.text = data.GetStatDescriptionA();
        m_statB.text = data.GetStatDescriptionB();
        m_upgradeDescription.text = data.GetUpgradeDescription();

        bool canUpgrade = CanUpgrade(data);
        m_upgradeButton.gameObject.SetActive(canUpgrade);
        m_upgradeCost.text = canUpgrade ? Utilities.FormatCurrency(data.GetUpgradeCost()) : string.Empty;
    }
}

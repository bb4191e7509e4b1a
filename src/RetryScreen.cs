using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

// Offered after a crash: pay shards to carry on from the zone the ship crashed in, or go to the results.
public class RetryScreen : UIPopup
{
    [SerializeField]
    private PowerUpData.PowerUpUpgradeCost m_retryPrice = new PowerUpData.PowerUpUpgradeCost { Type = CostType.Premium, CostAmount = 5 };
    [SerializeField]
    private Text m_priceText;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public PowerUpData.PowerUpUpgradeCost GetRetryPrice()
    {
        return m_retryPrice;
    }

    public override void OnBeginTransitionIn()
    {
        base.OnBeginTransitionIn();
        m_priceText.text = Utilities.FormatCurrency(m_retryPrice.CostAmount);
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.RetryFlash);
    }

    public void _Retry()
    {
        PurchaseManager.Instance.PurchaseItem(m_retryPrice.CostAmount, PurchaseManager.Currency.Hard, OnRetryPaid);
    }

    public void _Decline()
    {
        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.CancelContinue);
        Singleton<PopupManager>.Instance.ClosePopup<RetryScreen>();
        UIController.Instance.Transitioner.Transition(UITransitioner.TransitionType.Immediate, UIController.Instance.RunScreen, UIController.Instance.ResultsScreen);
    }

    private void OnRetryPaid(PurchaseManager.Result result)
    {
        if (result != PurchaseManager.Result.Complete && result != PurchaseManager.Result.CompleteConversion)
        {
            return;
        }

        Profile.PlayerProfile.Save();
        Game.Instance.RunStatTracker.IncrementRetryCounter(false);
        Singleton<PopupManager>.Instance.ClosePopup<RetryScreen>();
        UIController.Instance.SetTrigger("Retry");
    }
}

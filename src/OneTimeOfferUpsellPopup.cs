using MelriLor.Core;

// Offers the one-time (first purchase) store product after a run.
public class OneTimeOfferUpsellPopup : UIPopup
{
    public UIStoreProduct Product;

    public bool IsInitialised { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public bool Populate()
    {
        Product.Refresh();
        IsInitialised = Product.IsAvailable;
        return IsInitialised;
    }

    public void _Close()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

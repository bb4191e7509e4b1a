using MelriLor.Core;

// Offers the accelerator pack (the coin doubler) after a run.
public class AcceleratorPackUpsellPopup : UIPopup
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

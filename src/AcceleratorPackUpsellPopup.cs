// Offers the accelerator pack (the coin doubler) after a run.
public class AcceleratorPackUpsellPopup : ProductUpsellPopup
{
}

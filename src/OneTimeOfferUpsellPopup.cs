// Offers the one-time (first purchase) store product after a run.
public class OneTimeOfferUpsellPopup : ProductUpsellPopup
{
}

using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

// A product of the store catalogue (by its ID): name, contents and price; its button buys it through the StorePopup.
public class UIStoreProduct : MonoBehaviour
{
    [SerializeField]
    private string m_productID;
    [SerializeField]
    private Text m_name;
    [SerializeField]
    private Text m_amount;
    [SerializeField]
    private Text m_price;
    [SerializeField]
    private Button m_button;

    private FRStoreProduct m_product;

    public string ProductID { get { return m_productID; } }

    public bool IsAvailable { get { return m_product != null; } }

    public void Refresh()
    {
        if (!Singleton<Store>.Instance.TryGetProduct(m_productID, out m_product))
        {
            m_product = null;
            SetInteractive(false);
            return;
        }

        m_name.text = m_product.Name;
        int shards = m_product.Shards + (m_product.IsBonusGiftSale ? m_product.BonusShards : 0);
        int amount = m_product.Coins > 0 ? m_product.Coins : shards;
        m_amount.text = amount > 0 ? Utilities.FormatCurrency(amount) : string.Empty;
        if (m_product.Coins > 0 && shards > 0)
        {
            m_amount.text = UILocalise.GetLocalizedString("ID_REWARD_SOFTCURRENCY", m_amount.text) + "   " + UILocalise.GetLocalizedString("ID_REWARD_HARDCURRENCY", Utilities.FormatCurrency(shards));
        }
        m_price.text = m_product.Price;
    }

    public void SetInteractive(bool interactive)
    {
        m_button.interactable = interactive;
    }

    public void _Purchase()
    {
        if (m_product == null)
        {
            return;
        }

        StorePopup store = Singleton<PopupManager>.Instance.GetPopup<StorePopup>();
        store.HookupEvents();
        store.PurchaseProduct(m_product);
    }
}

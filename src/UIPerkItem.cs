using UnityEngine;
using UnityEngine.UI;

// A perk in the perks screen's list: its icon, how many the player holds or its price, locked or free.
public class UIPerkItem : MonoBehaviour
{
    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private Text m_name;
    [SerializeField]
    private Text m_quantity;
    [SerializeField]
    private Text m_price;
    [SerializeField]
    private GameObject m_lockedParent;
    [SerializeField]
    private GameObject m_freeParent;
    [SerializeField]
    private Button m_button;

    public PerkData Data { get; private set; }

    public void Initialise(PerkData data)
    {
        Data = data;

        m_icon.sprite = data.Icon;
        m_name.text = UILocalise.GetLocalizedString(data.Name);

        m_button.onClick.RemoveAllListeners();
        m_button.onClick.AddListener(() => UIController.Instance.PerksScreen.OnPerkItemPressed(this));
    }

    public void ResetState(bool isUpgradedPerk)
    {
        m_lockedParent.SetActive(!Data.IsUnlocked);
        m_freeParent.SetActive(isUpgradedPerk);

        bool held = Data.Quantity > 0;
        m_quantity.gameObject.SetActive(held && !isUpgradedPerk);
        m_quantity.text = Data.Quantity.ToString();

        m_price.gameObject.SetActive(!held && !isUpgradedPerk && Data.IsUnlocked);
        m_price.text = Utilities.FormatCurrency(Data.PremiumCost);
    }
}

using UnityEngine;
using UnityEngine.UI;

// A perk slot in the perks screen: empty, holding a perk, or locked with its unlock price.
public class UIPerkSlot : MonoBehaviour
{
    public enum State
    {
        Empty,
        Locked,
    }

    [SerializeField]
    private Image m_icon;
    [SerializeField]
    private GameObject m_emptyParent;
    [SerializeField]
    private GameObject m_lockedParent;
    [SerializeField]
    private Text m_unlockPrice;
    [SerializeField]
    private Button m_button;

    private UIPerkItem m_perkItem;

    public PerkSlot Slot { get; private set; }

    public UIPerkItem PerkItem
    {
        get { return m_perkItem; }
        set
        {
            m_perkItem = value;
            m_icon.gameObject.SetActive(value != null);
            m_emptyParent.SetActive(value == null && Slot != null && Slot.Unlocked);
            if (value != null)
            {
                m_icon.sprite = value.Data.Icon;
            }
        }
    }

    public void Initialise(PerkSlot slot, State state)
    {
        Slot = slot;

        m_lockedParent.SetActive(state == State.Locked);
        m_emptyParent.SetActive(state == State.Empty && m_perkItem == null);
        m_icon.gameObject.SetActive(m_perkItem != null);

        m_unlockPrice.text = Utilities.FormatCurrency(slot.UnlockCost.CostAmount);

        m_button.onClick.RemoveAllListeners();
        m_button.onClick.AddListener(() => UIController.Instance.PerksScreen.OnPerkSlotPressed(this));
    }
}

/*
 * Shows a currency sprite, and optionally an amount, for either a reward type or a cost type. Both
 * enum families map onto the same three sprites (coin, premium and token), read from a
 * CurrencyIcons component on a serialized prefab. The two-argument overloads write the amount
 * first and then choose the sprite. A missing prefab, component or image reference logs an error
 * and returns, leaving the sprite as it was.
 */
using UnityEngine;
using UnityEngine.UI;
public class CurrencyIcon : MonoBehaviour
{
    [SerializeField]
    private bool m_displayPlusage = false;
    [SerializeField]
    private Image m_icon = null;
    [SerializeField]
    private Text m_text = null;
    [SerializeField]
    private GameObject m_currencyIconSpritesPrefab = null;

    public void SetState(RewardType type)
    {
        // Each guard logs and returns early, so the image keeps whatever sprite it showed before.
        if (m_currencyIconSpritesPrefab == null)
        {
            MelriLor.Core.Log.Error("Icons missing");
            return;
        }
        var currencyIconsComponent = m_currencyIconSpritesPrefab.GetComponent<CurrencyIcons>();
        if (currencyIconsComponent == null)
        {
            MelriLor.Core.Log.Error("Icons missing");
            return;
        }
        if (m_icon == null)
        {
            MelriLor.Core.Log.Error("Icon reference missing");
            return;
        }

        switch (type)
        {
            case RewardType.SoftCurrency:
                {
                    m_icon.sprite = currencyIconsComponent.Coin;
                }
                break;
            case RewardType.HardCurrency:
                {
                    m_icon.sprite = currencyIconsComponent.Premium;
                }
                break;

            case RewardType.Tokens:
                {
                    m_icon.sprite = currencyIconsComponent.Token;
                }
                break;
            // An unmapped reward type only logs an error, and the previous sprite stays in place.
            default:
                MelriLor.Core.Log.Error("Unsupported type: " + type);
                break;

        }
    }

    public void SetState(RewardType type, int costAmount)
    {
        // The quantity is written before the sprite checks, so the amount text still updates even
        // when the sprite lookup fails and returns early.
        SetQuantity(costAmount);
        SetState(type);
    }

    /// <summary>
    /// This uses the same guards as the reward overload. Coin, Premium and Token each select the
    /// sprite of the same name.
    /// </summary>
    public void SetState(CostType type)
    {
        if (m_currencyIconSpritesPrefab == null)
        {
            MelriLor.Core.Log.Error("Icons missing");
            return;
        }
        var currencyIconsComponent = m_currencyIconSpritesPrefab.GetComponent<CurrencyIcons>();
        if(currencyIconsComponent==null)
        {
            MelriLor.Core.Log.Error("Icons missing");
            return;
        }
        if(m_icon==null)
        {
            MelriLor.Core.Log.Error("Icon reference missing");
            return;
        }

        switch(type)
        {
            case CostType.Coin: 
                {
                    m_icon.sprite = currencyIconsComponent.Coin;
                }
                break;
            case CostType.Premium:
                {
                   m_icon.sprite = currencyIconsComponent.Premium;
                }
                break;

            case CostType.Token:
                {
                   m_icon.sprite = currencyIconsComponent.Token;
                }
                break;
            default:
                MelriLor.Core.Log.Error("Unsupported type: "+ type);
                break;

        }
    }

    public void SetState(CostType type, int costAmount)
    {
        SetQuantity(costAmount);
        SetState(type);
    }

    private void SetQuantity(int costAmount)
    {
        // With m_displayPlusage set, the formatted amount gets a leading plus sign. For example,
        // 250 shows as "+" followed by whatever Utilities.FormatCurrency returns for 250.
        if (m_displayPlusage)
        {
            Utilities.SetText(m_text, "+" + Utilities.FormatCurrency(costAmount));
        }
        else
        {
            Utilities.SetText(m_text, Utilities.FormatCurrency(costAmount));
        }
    }
}

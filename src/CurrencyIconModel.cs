/*
 * Shows a currency as a spawned model instead of a sprite. Each SetState destroys the model
 * spawned before it, instantiates the prefab for the cost type from a CurrencyIconModels
 * component, and parents it under the icon transform. The two-argument overload first writes the
 * formatted amount, with an optional leading plus, and then swaps the model.
 */
using UnityEngine;
using UnityEngine.UI;
public class CurrencyIconModel : MonoBehaviour
{
    [SerializeField]
    private bool m_displayPlusage = false;
    [SerializeField]
    private Transform m_icon = null;
    [SerializeField]
    private Text m_text = null;
    [SerializeField]
    private GameObject m_currencyIconSpritesPrefab = null;

    private GameObject m_currencyIcon = null;

    public void SetState(CostType type)
    {
        // The prefab and its CurrencyIconModels component must be assigned, because they are used
        // here without a check.
        var currencyIconModelsComponent = m_currencyIconSpritesPrefab.GetComponent<CurrencyIconModels>();

        if(m_currencyIcon!=null)
        {
            // The previous model is removed so that only one model at a time sits under the icon.
            Destroy(m_currencyIcon);
        }

        switch(type)
        {
            case CostType.Coin:
                {
                    if (currencyIconModelsComponent.Coin != null)
                    {
                        // The model is spawned at the origin with no rotation. SetParent with
                        // worldPositionStays false then treats these values as local, so the model
                        // sits at the icon's local origin.
                        m_currencyIcon = Instantiate(currencyIconModelsComponent.Coin, Vector3.zero, Quaternion.identity);
                    }
                }
                break;
            case CostType.Premium:
                {
                    if (currencyIconModelsComponent.Premium != null)
                    {
                        m_currencyIcon = Instantiate(currencyIconModelsComponent.Premium, Vector3.zero, Quaternion.identity);
                    }
                }
                break;
            case CostType.Token:
                {
                    if (currencyIconModelsComponent.Token != null)
                    {
                        m_currencyIcon = Instantiate(currencyIconModelsComponent.Token, Vector3.zero, Quaternion.identity);
                    }
                }
                break;
            // Any other type spawns nothing.
            default:
                break;

        }

        if (m_currencyIcon != null)
        {
            m_currencyIcon.transform.SetParent(m_icon, false);
        }
    }

    public void SetState(CostType type, int costAmount)
    {
        if (m_displayPlusage)
        {
            Utilities.SetText(m_text, "+" + Utilities.FormatCurrency(costAmount));
        }
        else
        {
            Utilities.SetText(m_text, Utilities.FormatCurrency(costAmount));
        }

        SetState(type);
    }
}

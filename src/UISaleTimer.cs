using MelriLor.Core;
using UnityEngine;
using UnityEngine.UI;

public class UISaleTimer : MonoBehaviour
{
    /// <summary>
    /// The label to draw the time remaining
    /// </summary>
    public Text TimerLabel;

    public GameObject m_endsInLabel;

    public GameObject m_clockImage;

    /// <summary>
    /// Update text when entering the deal of the day screen
    /// </summary>
    public void OnEnable()
    {
        // Refreshed on enable so the first frame drawn is current, then again every LateUpdate.
        UpdateText();
    }

    /// <summary>
    /// Update the timer
    /// </summary>
    public void LateUpdate()
    {
        UpdateText();
    }

    /// <summary>
    /// Update text
    /// </summary>
    public void UpdateText()
    {
        // The ends-in label and clock show only while a sale is active, but the label text is set
        // either way. Each object may be unassigned.
        bool saleActive = Singleton<SaleManager>.Instance.Timer.IsActive;

        if (m_endsInLabel != null)
        {
            m_endsInLabel.SetActive(saleActive);
        }

        if (m_clockImage != null)
        {
            m_clockImage.SetActive(saleActive);
        }

        if (TimerLabel != null)
        {
            TimerLabel.text = Singleton<SaleManager>.Instance.Timer.GetTimeUntilSaleEnd();
        }
    }
}

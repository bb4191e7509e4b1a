using UnityEngine;
using UnityEngine.UI;

// The coins picked up in the current run.
public class RunCoinCounter : MonoBehaviour
{
    [SerializeField]
    private Text m_text;

    private int m_count;

    void OnEnable()
    {
        GameEventManager.Instance.CoinPickedUp += OnPickedUp;
    }

    void OnDisable()
    {
        GameEventManager.Instance.CoinPickedUp -= OnPickedUp;
    }

    public void ResetCounter()
    {
        m_count = 0;
        m_text.text = "0";
    }

    private void OnPickedUp(int amount)
    {
        m_count += amount;
        m_text.text = Utilities.FormatCurrency(m_count);
    }
}

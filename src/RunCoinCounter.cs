using UnityEngine;
using UnityEngine.UI;

// The coins collected in the current run.
public class RunCoinCounter : MonoBehaviour
{
    [SerializeField]
    private Text m_text;

    void OnEnable()
    {
        Game.Instance.RunStatTracker.CoinCollectedEvent += OnCoinCollected;
    }

    void OnDisable()
    {
        if (Game.Instance != null)
        {
            Game.Instance.RunStatTracker.CoinCollectedEvent -= OnCoinCollected;
        }
    }

    public void ResetCounter()
    {
        m_text.text = "0";
    }

    private void OnCoinCollected(int coins, int total)
    {
        m_text.text = Utilities.FormatCurrency(total);
    }
}

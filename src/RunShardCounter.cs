using UnityEngine;
using UnityEngine.UI;

// The shards picked up in the current run.
public class RunShardCounter : MonoBehaviour
{
    [SerializeField]
    private Text m_text;

    private int m_count;

    void OnEnable()
    {
        GameEventManager.Instance.GemPickedUp += OnPickedUp;
    }

    void OnDisable()
    {
        GameEventManager.Instance.GemPickedUp -= OnPickedUp;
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

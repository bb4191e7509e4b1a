using UnityEngine;
using UnityEngine.UI;

// The shards collected in the current run.
public class RunShardCounter : MonoBehaviour
{
    [SerializeField]
    private Text m_text;

    void OnEnable()
    {
        Game.Instance.RunStatTracker.ShardCollectedEvent += OnShardCollected;
    }

    void OnDisable()
    {
        if (Game.Instance != null)
        {
            Game.Instance.RunStatTracker.ShardCollectedEvent -= OnShardCollected;
        }
    }

    public void ResetCounter()
    {
        m_text.text = "0";
    }

    private void OnShardCollected(int shards, int total)
    {
        m_text.text = Utilities.FormatCurrency(total);
    }
}

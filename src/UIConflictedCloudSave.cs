using UnityEngine;
using UnityEngine.UI;

// One side of a cloud-save conflict: what that save holds.
public class UIConflictedCloudSave : MonoBehaviour
{
    [SerializeField]
    private Text m_level;
    [SerializeField]
    private Text m_coins;
    [SerializeField]
    private Text m_shards;
    [SerializeField]
    private Text m_distance;

    public void UpdateText(ConflictedCloudSave save)
    {
        if (save == null)
        {
            return;
        }

        m_level.text = save.Level.ToString();
        m_coins.text = Utilities.FormatCurrency(save.SoftCurrency);
        m_shards.text = Utilities.FormatCurrency(save.HardCurrency);
        m_distance.text = Utilities.FormatDistanceWithMeasurement(save.GreatestDistance);
    }
}

using UnityEngine;
using TMPro;

/// <summary>
/// Uses a localization file to provide text.
/// Requires TextMeshPro to be installed on project.
/// </summary>
[ExecuteInEditMode]
public class UILocaliseTextMeshPro : UILocalise
{
    public override string Value
    {
        set
        {
            // Null or empty values are ignored, and the current text is kept.
            if (string.IsNullOrEmpty(value))
                return;

            // Does nothing if there is no TextMeshProUGUI on this GameObject.
            TextMeshProUGUI tmpui = this.GetComponent<TextMeshProUGUI>();
            if (tmpui != null)
            {
                tmpui.text = value;
            }
        }
    }
}

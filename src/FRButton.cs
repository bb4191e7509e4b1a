using UnityEngine;
using UnityEngine.UI;

// A button in a scroll view: the view centres on TransformToCenterOn when the button is selected.
public class FRButton : Button
{
    [SerializeField]
    private Transform m_transformToCenterOn;

    public Transform TransformToCenterOn
    {
        get { return m_transformToCenterOn != null ? m_transformToCenterOn : transform; }
    }
}

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// A button created into a scroll view: on selection it asks the view's selector to snap to it.
public class ScrollViewButton : Button
{
    [SerializeField]
    private Transform m_transformToCenterOn;

    public Transform TransformToCenterOn
    {
        get { return m_transformToCenterOn != null ? m_transformToCenterOn : transform; }
    }

    public ScrollViewContentSelector Selector { get; set; }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        if (Selector != null)
        {
            Selector.SelectTransform(transform);
        }
    }
}

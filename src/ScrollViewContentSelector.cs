/*
 * Scrolls a ScrollRect so the entry tied to a newly selected button comes into view during
 * keyboard or controller navigation. Both SelectTransform overloads read spacing from whichever
 * layout group is assigned and find the button's TransformToCenterOn. They shift its sibling index
 * by IndexOffset and pass the resulting sibling to SnapToTarget on the ScrollRect cached in Awake.
 * Selections made while the pointer is over UI are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(ScrollRect))]
public class ScrollViewContentSelector : MonoBehaviour
{
    public VerticalLayoutGroup LayoutGroup = null;
    public GridLayoutGroup GridLayoutGroup = null;
    /// <summary>
    /// Added to every sibling index except 0, then clamped to the last child; with 10 children,
    /// index 8 and offset 2, the target is min(10, 9) = 9.
    /// </summary>
    public int IndexOffset = 0;

    private ScrollRect m_scrollrect = null;

    private void Awake()
    {
        m_scrollrect = GetComponent<ScrollRect>();
    }

    public void SelectTransform(Transform trans)
    {
        //ignore when it's caused by mouse
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        float spacing = 0;
        if (LayoutGroup != null)
        {
            spacing = LayoutGroup.spacing;
        }

        // Checked after the vertical group, so when both are set the grid's vertical spacing wins.
        if (GridLayoutGroup != null)
        {
            spacing = GridLayoutGroup.spacing.y;
        }

        ScrollViewButton selectable = null;
        if (trans != null && trans.gameObject != null)
        {
            selectable = trans.gameObject.GetComponent<ScrollViewButton>();
        }

        if (selectable != null)
        {
            Transform newTransformToSnapTo = selectable.TransformToCenterOn;
            int index = newTransformToSnapTo.GetSiblingIndex();
            // Index 0 is left as is, so the first entry is always targeted as itself.
            if (index > 0)
            {
                index = Mathf.Min(index + IndexOffset, newTransformToSnapTo.parent.childCount - 1);
            }
            m_scrollrect.SnapToTarget(newTransformToSnapTo.parent.GetChild(index), spacing);
        }
    }

    public void SelectTransform(BaseEventData eventData)
    {
        //ignore when it's caused by mouse
        if (EventSystem.current.IsPointerOverGameObject())
        {
            return;
        }

        float spacing = 0;

        if (LayoutGroup != null)
        {
            spacing = LayoutGroup.spacing;
        }

        if (GridLayoutGroup != null)
        {
            spacing = GridLayoutGroup.spacing.y;


        }

        if (eventData.selectedObject != null)
        {
            ScrollViewButton selectable = eventData.selectedObject.GetComponent<ScrollViewButton>();

            if (selectable != null)
            {
                Transform newTransformToSnapTo = selectable.TransformToCenterOn;

                int index = newTransformToSnapTo.GetSiblingIndex();
                if (index > 0)
                {
                    index = Mathf.Min(index + IndexOffset, newTransformToSnapTo.parent.childCount - 1);
                }

                m_scrollrect.SnapToTarget(newTransformToSnapTo.parent.GetChild(index), spacing);
            }

            // Checked separately from the ScrollViewButton branch, so an object carrying both
            // components leads to two SnapToTarget calls, this one second.
            FRButton frselectable = eventData.selectedObject.GetComponent<FRButton>();
            if (frselectable != null)
            {
                Transform newTransformToSnapTo = frselectable.TransformToCenterOn;

                int index = newTransformToSnapTo.GetSiblingIndex();
                if (index > 0)
                {
                    index = Mathf.Min(index + IndexOffset, newTransformToSnapTo.parent.childCount - 1);
                }

                m_scrollrect.SnapToTarget(newTransformToSnapTo.parent.GetChild(index), spacing);
            }
        }
    }
}

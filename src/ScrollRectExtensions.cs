using UnityEngine;
using UnityEngine.UI;

public static class ScrollRectExtensions
{
    // Scrolls the content so that the target sits at the top of the view, less the spacing.
    public static void SnapToTarget(this ScrollRect scrollRect, Transform target, float spacing)
    {
        RectTransform content = scrollRect.content;
        Vector2 position = content.anchoredPosition;
        position.y = scrollRect.transform.InverseTransformPoint(content.position).y
                     - scrollRect.transform.InverseTransformPoint(target.position).y - spacing;
        content.anchoredPosition = position;
    }

    public static void SnapToTarget(this ScrollRect scrollRect, int index)
    {
        if (index >= 0 && index < scrollRect.content.childCount)
        {
            scrollRect.SnapToTarget(scrollRect.content.GetChild(index), 0f);
        }
    }
}

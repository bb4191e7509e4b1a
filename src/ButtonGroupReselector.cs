/*
 * Remembers which active child of a button row was last picked and, after the frame ends, moves UI
 * focus back to that row position. SetLastSelectedChild stores the child's index among the active
 * children. ReselectNextMessage starts a coroutine that waits for end of frame and then calls
 * SelectNextButton. SelectNextButton selects the first Button under the child at the stored index
 * and then clears the index. With IncrementDown off, one less is stored, so focus lands on the
 * preceding entry; an entry at position 0 then stores -1, which means nothing is reselected.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonGroupReselector : MonoBehaviour
{
    public List<Button> Buttons;
    public Transform ButtonGroupParent;
    public bool IncrementDown = true;

    /// <summary>
    /// -1 means no stored position, and SelectNextButton does nothing while the field holds it.
    /// </summary>
    protected int m_lastSelectedChild = -1;

    public bool ValidChild { get { return m_lastSelectedChild > -1; } }

    public void ResetSelected()
    {
        m_lastSelectedChild = -1;
    }

    public virtual void ReselectNextMessage()
    {
        StartCoroutine(SelectNextButtonAtEndOfFrame());
    }

    protected virtual IEnumerator SelectNextButtonAtEndOfFrame()
    {
        // Waiting until the end of the frame means the active children are counted after the rest
        // of this frame has run.
        yield return new WaitForEndOfFrame();

        SelectNextButton();
    }

    protected virtual void SelectNextButton()
    {
        if (m_lastSelectedChild != -1)
        {
            Transform parent = ButtonGroupParent;
            int maxChildren = parent.childCount;

            List<Transform> toggleTransforms = new List<Transform>();

            for (int i = 0; i < maxChildren; i++)
            {
                Transform child = parent.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    if (!toggleTransforms.Contains(child))
                        toggleTransforms.Add(child);
                }
            }

            // Example: with index 4 stored and only 4 active children left, the index becomes 3,
            // the new last entry.
            maxChildren = toggleTransforms.Count;

            // If we clicked the last item in the group, decrease the index
            if (m_lastSelectedChild >= maxChildren)
                m_lastSelectedChild = maxChildren - 1;

            if (m_lastSelectedChild >= 0 && m_lastSelectedChild < maxChildren)
            {
                Transform lastClicked = toggleTransforms[m_lastSelectedChild];

                if (lastClicked != null)
                {
                    EventSystem es = EventSystem.current;
                    if (es != null)
                    {
                        Button[] buttons = lastClicked.GetComponentsInChildren<Button>(true);
                        if (buttons != null && buttons.Length > 0)
                        {
                            // The selection is cleared first, so the button is selected afresh
                            // even if it was already the current selection.
                            es.SetSelectedGameObject(null);
                            es.SetSelectedGameObject(buttons[0].gameObject);
                        }
                    }
                }
            }

            // Each stored index is used once; SetLastSelectedChild must run again before the next
            // reselection.
            m_lastSelectedChild = -1;
        }
    }

    /// <summary>
    /// Called when a player selects a button in the row, this will store the current child of the row
    /// so we can reselect it once a purchase is complete
    /// </summary>
    /// <param name="entry"></param>
    public void SetLastSelectedChild(Transform entry)
    {
        Transform parent = ButtonGroupParent;
        int maxChildren = parent.childCount;

        List<Transform> toggleTransforms = new List<Transform>();

        for (int i = 0; i < maxChildren; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.gameObject.activeSelf)
            {
                if (!toggleTransforms.Contains(child))
                    toggleTransforms.Add(child);
            }
        }

        maxChildren = toggleTransforms.Count;

        // If we only have one item we can't (and don't need to) reselect anything
        if (maxChildren == 1)
        {
            m_lastSelectedChild = -1;
            return;
        }

        // If entry is not an active child of ButtonGroupParent, no match is found and the earlier
        // stored index stays.
        for (int i = 0; i < maxChildren; i++)
        {
            if (toggleTransforms[i] == entry)
            {
                if (IncrementDown)
                    m_lastSelectedChild = i;
                else
                    m_lastSelectedChild = i - 1;
                break;
            }
        }
    }
}

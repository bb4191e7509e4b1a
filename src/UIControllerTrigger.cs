/*
 * Forwards trigger and bool parameters to the Animator on the object tagged "UIRoot", found once
 * in Awake. Each call does nothing when that object or its Animator was not found.
 */
using UnityEngine;

public class UIControllerTrigger : MonoBehaviour
{
    /// <summary>
    /// The public setter lets another animator replace the one found in Awake.
    /// </summary>
    public Animator UIFlowAnimator { get; set; }

    void Awake()
    {
        // Find the UIRoot.
        GameObject uiRoot = GameObject.FindGameObjectWithTag("UIRoot");

        if (uiRoot != null)
        {
            UIFlowAnimator = uiRoot.GetComponent<Animator>();
        }
    }


    public void SetTrigger(string trigger)
    {
        if (UIFlowAnimator != null)
        {
            UIFlowAnimator.SetTrigger(trigger);
        }
    }

    public void SetBoolTrue(string name)
    {
        if (UIFlowAnimator != null)
        {
            UIFlowAnimator.SetBool(name, true);
        }
    }

    public void SetBoolFalse(string name)
    {
        if(UIFlowAnimator != null)
        {
            UIFlowAnimator.SetBool(name, false);
        }
    }
}

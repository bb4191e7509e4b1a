using System;
using UnityEngine;

public class UITransitioner : MonoBehaviour
{
    public enum TransitionType
    {
        Forward,
        Backward,
        Immediate,
    }

    public const string ForwardTrigger = "TransitionForward";
    public const string BackwardTrigger = "TransitionBackward";

    public event Action ScreenTransitionComplete;

    [SerializeField]
    private UIScreen m_currentScreen;

    private UIScreen m_from;
    private UIScreen m_to;

    public bool IsTransitioning { get; private set; }

    // Setting the current screen directly (no transition) puts the one shown before away.
    public UIScreen CurrentScreen
    {
        get { return m_currentScreen; }
        set
        {
            if (m_currentScreen != null && m_currentScreen != value)
            {
                m_currentScreen.OnTransitionOutFinished();
            }
            m_currentScreen = value;
        }
    }

    public void Transition(TransitionType type, UIScreen from, UIScreen to)
    {
        if (IsTransitioning)
        {
            TransitionComplete();
        }

        if (from == null)
        {
            from = m_currentScreen;
        }

        m_from = from != to ? from : null;
        m_to = to;
        IsTransitioning = true;

        if (m_from != null)
        {
            m_from.OnBeginTransitionOut();
        }
        m_to.OnBeginTransitionIn();

        if (type == TransitionType.Immediate)
        {
            TransitionComplete();
        }
        else
        {
            UIController.Instance.SetTrigger(type == TransitionType.Forward ? ForwardTrigger : BackwardTrigger);
        }
    }

    // Called by the TransitionStateBehaviour when the transition animation has played.
    public void TransitionComplete()
    {
        if (!IsTransitioning)
        {
            return;
        }

        IsTransitioning = false;

        if (m_from != null)
        {
            m_from.OnTransitionOutFinished();
        }

        m_currentScreen = m_to;
        m_from = null;
        m_to = null;

        m_currentScreen.OnTransitionInFinished();

        if (ScreenTransitionComplete != null)
        {
            ScreenTransitionComplete();
        }
    }
}

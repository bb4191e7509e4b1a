using System.Collections.Generic;
using MelriLor.Core;
using UnityEngine;

// Opens the popups (its children) over the current screen, one on top of the other; closing one returns to the one below, or to the screen.
public class PopupManager : Singleton<PopupManager>
{
    public const string OpenTrigger = "PopUpOpen";
    public const string CloseTrigger = "PopUpClose";

    private readonly List<UIScreen> m_stack = new List<UIScreen>();

    private UIScreen m_opening;
    private UIScreen m_closing;
    private UIScreen m_returnTo;

    public bool IsTransitioning { get; private set; }

    public bool HasSeenClientOutOfDateError { get; set; }

    public UIScreen TopPopUp
    {
        get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null; }
    }

    public UIScreen CurrentUIScreen
    {
        get { return UIController.Instance.Transitioner.CurrentScreen; }
    }

    public T GetPopup<T>() where T : UIScreen
    {
        return GetComponentInChildren<T>(true);
    }

    // closeCurrent: the popup on top is closed for good instead of waiting below the new one.
    public T OpenPopup<T>(bool closeCurrent = false) where T : UIScreen
    {
        T popup = GetPopup<T>();
        if (popup == null)
        {
            Log.Error("PopupManager: no popup of type " + typeof(T).Name);
            return null;
        }

        if (IsTransitioning)
        {
            FinishTransition();
        }

        UIScreen top = TopPopUp;
        if (top == popup)
        {
            return popup;
        }

        if (top != null)
        {
            UIPopup topPopup = top as UIPopup;
            if (closeCurrent || (topPopup != null && topPopup.ExcludeFromStack))
            {
                m_stack.Remove(top);
            }
            top.OnBeginTransitionOut();
            top.OnTransitionOutFinished();
        }

        m_stack.Remove(popup);
        m_stack.Add(popup);

        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.OpenPopupSFX);

        m_opening = popup;
        IsTransitioning = true;
        popup.OnBeginTransitionIn();
        UIController.Instance.SetTrigger(OpenTrigger);

        return popup;
    }

    public void ClosePopup(UIScreen returnTo = null)
    {
        UIScreen top = TopPopUp;
        if (top == null)
        {
            return;
        }

        if (IsTransitioning)
        {
            FinishTransition();
        }

        Singleton<AudioManager>.Instance.PlayManagedSFX(Singleton<FRAudioLibrary>.Instance.ClosePopupSFX);

        m_stack.Remove(top);
        m_closing = top;
        m_returnTo = returnTo;
        IsTransitioning = true;
        top.OnBeginTransitionOut();
        UIController.Instance.SetTrigger(CloseTrigger);
    }

    public void ClosePopup<T>(UIScreen returnTo = null) where T : UIScreen
    {
        if (TopPopUp is T)
        {
            ClosePopup(returnTo);
            return;
        }

        T popup = m_stack.Find(open => open is T) as T;
        if (popup != null && m_stack.Remove(popup))
        {
            popup.OnTransitionOutFinished();
        }
    }

    // Called by the PopUpTransitionStateBehaviour when the open or close animation has played.
    public void OnPopupTransitionFinished()
    {
        if (IsTransitioning)
        {
            FinishTransition();
        }
    }

    private void FinishTransition()
    {
        IsTransitioning = false;

        if (m_opening != null)
        {
            UIScreen opened = m_opening;
            m_opening = null;
            opened.OnTransitionInFinished();
        }

        if (m_closing != null)
        {
            UIScreen closed = m_closing;
            UIScreen returnTo = m_returnTo;
            m_closing = null;
            m_returnTo = null;
            closed.OnTransitionOutFinished();
            ReturnFrom(returnTo);
        }
    }

    private void ReturnFrom(UIScreen returnTo)
    {
        UITransitioner transitioner = UIController.Instance.Transitioner;

        if (returnTo != null && returnTo != transitioner.CurrentScreen)
        {
            for (int i = m_stack.Count - 1; i >= 0; --i)
            {
                m_stack[i].OnTransitionOutFinished();
            }
            m_stack.Clear();
            transitioner.Transition(UITransitioner.TransitionType.Forward, transitioner.CurrentScreen, returnTo);
            return;
        }

        UIScreen below = TopPopUp;
        if (below != null)
        {
            below.OnBeginTransitionIn();
            below.OnTransitionInFinished();
        }
        else if (transitioner.CurrentScreen != null)
        {
            transitioner.CurrentScreen.OnTransitionInFinished();
        }
    }

    public void ShowError(PCubedErrorType error, object data = null)
    {
        ErrorTypes.FRError info;
        if (!ErrorTypes.FRErrors.TryGetValue(error, out info))
        {
            ErrorTypes.LogError(error);
            return;
        }

        ShowErrorPopup(info.ErrorCode, info.MessageToUser);
    }

    public bool ShowError(MelriLor.PCubed.Error error, object data = null)
    {
        return ShowErrorPopup(((int)error).ToString(), error.ToString());
    }

    private bool ShowErrorPopup(string code, string message)
    {
        Log.Warning("Error " + code + ": " + message);

        // Not over a run in progress: the garage shows what still matters.
        if (Game.Instance != null && Game.Instance.State == Game.GameState.Run)
        {
            return false;
        }

        ErrorPopup popup = GetPopup<ErrorPopup>();
        if (popup == null)
        {
            return false;
        }

        popup.SetErrorInfo(code, message);
        OpenPopup<ErrorPopup>();
        return true;
    }
}

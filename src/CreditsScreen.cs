using UnityEngine;
using UnityEngine.UI;

public class CreditsScreen : UIScreen
{
    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void _TransitionBack()
    {
        SetPreviousSelection();
        HangarController.Instance.EnterSettings();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.SettingsScreen);
    }
}

using UnityEngine;

// The first pre-run screen: today's daily missions (and the loyalty ladder).
public class MissionScreen : UIScreen
{
    [SerializeField]
    private UIDailyMissionGroup m_missionGroup;

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (m_missionGroup != null)
        {
            m_missionGroup.Initialise();
        }
    }

    public void _TransitionBack()
    {
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterHangar();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.GarageScreen);
    }

    public void _TransitionToNext()
    {
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterSkins();
        InputShield.Instance.Enable();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Forward, this, UIController.SkinsScreen);
    }
}

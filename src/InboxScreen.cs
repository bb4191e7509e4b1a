// The player's messages (filled by its InboxPopulator).
public class InboxScreen : UIScreen
{
    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void _TransitionBack()
    {
        UIController.Instance.SetPreviousSelection(null);
        HangarController.Instance.EnterHangar();
        UIController.Transitioner.Transition(UITransitioner.TransitionType.Backward, this, UIController.GarageScreen);
    }
}

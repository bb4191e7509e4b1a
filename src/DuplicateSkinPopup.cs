using MelriLor.Core;

// Tells the player a skin reward was one they already had.
public class DuplicateSkinPopup : UIPopup
{
    public UISkinReward SkinReward;

    public bool IsPopulated { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        InitialiseButtonSFX();
    }

    public void Populate(Skin skin)
    {
        SkinReward.Populate(skin);
        IsPopulated = true;
    }

    public void _Close()
    {
        SkinReward.UnloadResources();
        IsPopulated = false;
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

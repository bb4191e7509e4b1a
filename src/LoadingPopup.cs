// Shown while waiting on the server; whatever opens next takes its place.
public class LoadingPopup : UIPopup
{
    protected override void Awake()
    {
        base.Awake();
        ExcludeFromStack = true;
    }
}

// A screen opened over the current one through the PopupManager.
public class UIPopup : UIScreen
{
    // When set, the popup is not kept below the next one opened: that one replaces it.
    public bool ExcludeFromStack { get; set; }
}

using MelriLor.Core;
using UnityEngine.UI;

// Debug (F1 in a run): what the run has collected so far.
public class RewardDebugPopup : UIPopup
{
    public Text InfoText;

    public override void OnBeginTransitionIn()
    {
        base.OnBeginTransitionIn();

        RunStatTracker tracker = Game.Instance.RunStatTracker;
        InfoText.text = string.Format("Distance {0}  Coins {1}  Shards {2}  Zone {3}",
            tracker.DistanceTravelled, (int)tracker.SoftCurrencyAccumulated, (int)tracker.HardCurrencyAccumulated, tracker.ZoneReached);
    }

    public void _Close()
    {
        Singleton<PopupManager>.Instance.ClosePopup();
    }
}

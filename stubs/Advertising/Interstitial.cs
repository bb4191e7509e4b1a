// Stand-in for the maker's ad service: a full-screen ad; shown, it finishes at the end of the frame.
using System;
using MelriLor.Core;

namespace MelriLor.Advertising
{
	public class Interstitial
	{
		public enum AdState
		{
			Failed,
			Ready,
			Showing,
			Finished,
		}

		internal Interstitial(bool filled)
		{
			State = filled ? AdState.Ready : AdState.Failed;
		}

		public event Action<Interstitial> Finished;

		public AdState State { get; private set; }

		public bool Show()
		{
			if (State != AdState.Ready)
			{
				return false;
			}
			State = AdState.Showing;
			Log.Debug("Advertising: showing an interstitial");
			MelriLor.PCubed.NextFrame.Post(() =>
			{
				State = AdState.Finished;
				if (Finished != null)
				{
					Finished(this);
				}
			});
			return true;
		}

		public void Destroy()
		{
			Advertising.Remove(this);
		}
	}
}

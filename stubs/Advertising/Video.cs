// Stand-in for the maker's ad service: a rewarded video; shown, it plays to the end (at the end of the frame) and awards the user.
using System;
using MelriLor.Core;

namespace MelriLor.Advertising
{
	public class Video
	{
		public enum AdState
		{
			Failed,
			Ready,
			Showing,
			Finished,
		}

		readonly string m_placement;

		internal Video(string placement, bool filled)
		{
			m_placement = placement;
			State = filled ? AdState.Ready : AdState.Failed;
			Error = filled ? string.Empty : "no fill: offline";
		}

		public event Action<Video> Finished;

		public AdState State { get; private set; }
		public bool AwardUser { get; private set; }
		public string Error { get; private set; }

		public bool Show()
		{
			if (State != AdState.Ready)
			{
				return false;
			}
			State = AdState.Showing;
			Log.Debug("Advertising: playing a video for " + m_placement);
			MelriLor.PCubed.NextFrame.Post(() =>
			{
				State = AdState.Finished;
				AwardUser = true;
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

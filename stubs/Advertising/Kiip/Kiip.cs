// Stand-in for the Kiip rewards service: a saved moment is answered (at the end of the frame) with a poptart while online;
// a shown poptart fills and finishes at once, a moment with a value bringing that many shards.
using System;
using MelriLor.Core;

namespace MelriLor.Advertising.Kiip
{
	public class Kiip
	{
		public class Content
		{
			public int Quantity;
			public string Name;
		}

		static readonly Kiip s_instance = new Kiip();

		static Kiip()
		{
			UnityEngine.PlayerLoop.Resetting += () => { MomentSaveSuccess = null; MomentSaveFailed = null; ContentReceived = null; };
		}

		public static event Action<Poptart> MomentSaveSuccess;
		public static event Action<string> MomentSaveFailed;
		public static event Action<Content> ContentReceived;

		public static Kiip Instance
		{
			get { return s_instance; }
		}

		public void SaveMoment(string id, double value)
		{
			bool online = NetworkState.CurrentState == NetworkState.Status.Online;
			MelriLor.PCubed.NextFrame.Post(() =>
			{
				if (online && MomentSaveSuccess != null)
				{
					MomentSaveSuccess(new Poptart(id, value));
				}
				else if (!online && MomentSaveFailed != null)
				{
					MomentSaveFailed("offline: moment " + id + " not saved");
				}
			});
		}

		internal static void Finish(double value)
		{
			if (value >= 1 && ContentReceived != null)
			{
				ContentReceived(new Content { Quantity = (int)value, Name = "shards" });
			}
		}
	}
}

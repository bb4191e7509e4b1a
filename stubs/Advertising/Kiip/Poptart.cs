// Stand-in for the Kiip rewards service: the reward notice for a moment; showing it only prints it.
using MelriLor.Core;

namespace MelriLor.Advertising.Kiip
{
	public class Poptart
	{
		readonly string m_moment;

		internal Poptart(string moment)
		{
			m_moment = moment;
		}

		public void Show()
		{
			Log.Info("Kiip: reward notice for moment " + m_moment);
		}
	}
}

// Stand-in for the Kiip rewards service: the reward notice for a moment; showing it prints it and hands over the moment's reward.
using MelriLor.Core;

namespace MelriLor.Advertising.Kiip
{
	public class Poptart
	{
		readonly string m_moment;
		readonly double m_value;

		internal Poptart(string moment, double value)
		{
			m_moment = moment;
			m_value = value;
		}

		public void Show()
		{
			Log.Info("Kiip: reward notice for moment " + m_moment);
			Kiip.Finish(m_value);
		}
	}
}

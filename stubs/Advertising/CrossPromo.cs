// Stand-in for the maker's cross-promotion service: paused during runs, resumed in the garage.
using MelriLor.Core;

namespace MelriLor.CrossPromo
{
	public class CrossPromo : Singleton<CrossPromo>
	{
		bool m_paused;

		public void Pause()
		{
			m_paused = true;
			Log.Debug("CrossPromo: paused");
		}

		public void Resume()
		{
			m_paused = false;
			Log.Debug("CrossPromo: resumed");
		}
	}
}

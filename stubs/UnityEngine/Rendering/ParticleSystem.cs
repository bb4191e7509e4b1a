// Stand-in for UnityEngine.ParticleSystem (Unity 5.0 API): keeps its settings and play state; emits nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public Color startColor = Color.white;

		public bool isPlaying { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { SetPlaying(true, withChildren); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { SetPlaying(false, withChildren); }

		// Fast-forwards by t seconds and leaves the systems paused.
		public void Simulate(float t, bool withChildren = true, bool restart = true) { SetPlaying(false, withChildren); }

		void SetPlaying(bool playing, bool withChildren)
		{
			if (!withChildren)
				isPlaying = playing;
			else
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
					p.isPlaying = playing;
		}
	}
}

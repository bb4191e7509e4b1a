// Stand-in for UnityEngine.ParticleSystem (Unity 5.0 API): keeps its settings and play state; emits nothing.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		public Color startColor = Color.white;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }
		public float time { get; private set; }

		public void Play() { Play(true); }
		public void Play(bool withChildren) { ForEach(withChildren, p => p.isPlaying = true); }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { ForEach(withChildren, p => p.isPlaying = false); }
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { ForEach(withChildren, p => p.time = 0f); }

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			ForEach(withChildren, p => { p.time = restart ? t : p.time + t; p.isPlaying = false; });
		}

		void ForEach(bool withChildren, System.Action<ParticleSystem> action)
		{
			if (!withChildren)
			{
				action(this);
				return;
			}
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
				action(p);
		}
	}
}

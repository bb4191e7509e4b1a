namespace Audio
{
	public interface IPlayingAudioEvent
	{
		float Volume { get; set; }
		float Pitch { get; set; }
		float Pan { set; }
		bool IsPlaying { get; }
		float PlayTime { get; }

		void Play(bool restart);
		void Stop(bool immediate);
		void Restart();
	}
}

// Stand-in for UnityEngine.Audio.AudioMixerGroup.
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}

using System;

namespace Audio
{
	/// <summary>
	/// An AudioTreeNode as the library stores it: its children by index into the library's node list.
	/// </summary>
	[Serializable]
	public class SerializedAudioTreeNode
	{
		public string Name;
		public AudioEvent Event;
		public AudioSample Sample;
		public int[] Children = new int[0];
	}
}

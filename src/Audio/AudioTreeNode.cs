using System.Collections.Generic;

namespace Audio
{
	/// <summary>
	/// A node of the audio library's tree; a node's path is the names from the root down, joined by '/'.
	/// </summary>
	public class AudioTreeNode
	{
		public string Name;
		public AudioEvent Event;
		public AudioSample Sample;
		public List<AudioTreeNode> Children = new List<AudioTreeNode>();
		public AudioTreeNode Parent;

		public AudioTreeNode(string name)
		{
			Name = name;
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using Audio;

/// <summary>
/// Database for audio
/// </summary>
public class AudioLibrary : ScriptableObject, ISerializationCallbackReceiver {
	[SerializeField]
	private int eventsIndex;
	[SerializeField]
	private int samplesIndex;

	[NonSerialized]
	public AudioTreeNode Events = new AudioTreeNode("Events");
	[NonSerialized]
	public AudioTreeNode Samples = new AudioTreeNode("Samples");

	/// <summary>
	/// Flat store of both trees; each entry lists its children by their positions in this list.
	/// </summary>
	public List<SerializedAudioTreeNode> Nodes = new List<SerializedAudioTreeNode>();

	/// <summary>
	/// Rebuilds the two live trees from Nodes, using the root positions saved alongside it.
	/// </summary>
	public void OnAfterDeserialize() {
		Events = ReadNodeFromSerialization(eventsIndex);
		Samples = ReadNodeFromSerialization(samplesIndex);
	}

	/// <summary>
	/// Clearing first matters, because without it each save would append another copy of both
	/// trees.
	/// </summary>
	public void OnBeforeSerialize() {
		//Clear nodes to size 0
		Nodes.Clear();
		//Record Nodes
		eventsIndex = WriteNodeToSerialization(Events);
		samplesIndex = WriteNodeToSerialization(Samples);
	}

	private AudioTreeNode ReadNodeFromSerialization(int index) {

		// An index past the end of the list logs a message and yields null instead of throwing.
		if (index >= Nodes.Count) {
			Debug.Log(string.Format("Error deserializing {0} - Node {1} doesn't exist", name, index));
			return null;
		}

		AudioTreeNode node = new AudioTreeNode(Nodes[index].Name);
		node.Event = Nodes[index].Event;
		node.Sample = Nodes[index].Sample;

		foreach (int i in Nodes[index].Children) {
			AudioTreeNode child = ReadNodeFromSerialization(i);
			child.Parent = node;
			node.Children.Add(child);
		}

		return node;
	}

	/// <summary>
	/// Writes children before their parent and returns the parent's position. A root with two leaf
	/// children has the children at 0 and 1 and itself at 2, and Samples then follows Events.
	/// </summary>
	private int WriteNodeToSerialization(AudioTreeNode node) {
		SerializedAudioTreeNode serializedNode = new SerializedAudioTreeNode();
		serializedNode.Name = node.Name;
		serializedNode.Event = node.Event;
		serializedNode.Sample = node.Sample;
		serializedNode.Children = new int[node.Children.Count];
		for (int i = 0; i < node.Children.Count; i++) {
			serializedNode.Children[i] = WriteNodeToSerialization(node.Children[i]);
		}

		Nodes.Add(serializedNode);
		return Nodes.Count - 1;
	}
}

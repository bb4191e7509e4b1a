// Stand-in for UnityEngine.ISerializationCallbackReceiver: JsonUtility and Resources call it around (de)serialisation.
namespace UnityEngine
{
	public interface ISerializationCallbackReceiver
	{
		void OnBeforeSerialize();
		void OnAfterDeserialize();
	}
}

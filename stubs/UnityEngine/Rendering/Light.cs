// Stand-in for UnityEngine.Light: keeps its values; lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public Color color = Color.white;
		public float intensity = 1f;
		public float shadowStrength = 1f;
	}
}

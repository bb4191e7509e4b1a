// Stand-in for UnityEngine.Cubemap.
namespace UnityEngine
{
	public class Cubemap : Texture
	{
	}
}

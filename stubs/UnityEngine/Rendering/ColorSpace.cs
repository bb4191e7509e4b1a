// Stand-in for UnityEngine.ColorSpace.
namespace UnityEngine
{
	public enum ColorSpace { Uninitialized = -1, Gamma = 0, Linear = 1 }
}

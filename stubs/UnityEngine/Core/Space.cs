// Stand-in for UnityEngine.Space (the frame Transform.Translate and Rotate work in).
namespace UnityEngine
{
	public enum Space { World = 0, Self = 1 }
}

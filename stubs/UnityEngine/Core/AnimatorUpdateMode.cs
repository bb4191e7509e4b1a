// Stand-in for UnityEngine.AnimatorUpdateMode: which time an Animator runs on (UnscaledTime ignores Time.timeScale).
namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }
}

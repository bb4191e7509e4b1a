// Stand-in for UnityEngine.ContactPoint.
namespace UnityEngine
{
	public struct ContactPoint
	{
		public ContactPoint(Vector3 point, Vector3 normal) : this() { this.point = point; this.normal = normal; }

		public Vector3 point { get; private set; }
		public Vector3 normal { get; private set; }
	}
}

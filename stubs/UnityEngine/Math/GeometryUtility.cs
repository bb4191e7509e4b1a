// Stand-in for UnityEngine.GeometryUtility.
namespace UnityEngine
{
	public static class GeometryUtility
	{
		// Left, right, bottom, top, near, far; normals point into the frustum.
		public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
		{
			Vector4 r0 = worldToProjectionMatrix.GetRow(0), r1 = worldToProjectionMatrix.GetRow(1);
			Vector4 r2 = worldToProjectionMatrix.GetRow(2), r3 = worldToProjectionMatrix.GetRow(3);
			return new Plane[]
			{
				Make(r3 + r0), Make(r3 - r0), Make(r3 + r1), Make(r3 - r1), Make(r3 + r2), Make(r3 - r2)
			};
		}

		static Plane Make(Vector4 p)
		{
			Vector3 n = new Vector3(p.x, p.y, p.z);
			float m = n.magnitude;
			if (m == 0f) return new Plane(Vector3.zero, 0f);
			return new Plane(n / m, p.w / m);
		}
	}
}

// Stand-in for UnityEngine.RectTransformUtility: screen points into a RectTransform's plane.
namespace UnityEngine
{
	public static class RectTransformUtility
	{
		// With no camera (a screen-space overlay canvas) screen and world coincide; else the camera's ray meets the rect's plane.
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 world = screenPoint;
			if (cam != null)
			{
				Vector3 near = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.nearClipPlane));
				Vector3 ray = cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, cam.farClipPlane)) - near;
				Vector3 normal = rect.rotation * Vector3.forward;
				float along = Vector3.Dot(normal, ray);
				if (Mathf.Abs(along) < 1e-6f)
					return false;
				world = near + ray * (Vector3.Dot(normal, rect.position - near) / along);
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}
	}
}

// Part of the Unity engine stand-in: UnityEngine.GeometryUtility (a camera's view volume as planes, and the box test against them).
namespace UnityEngine
{
	public sealed class GeometryUtility
	{
		/// The six planes around the camera's view (left, right, bottom, top, near, far), normals inward.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform t = camera.transform;
			Quaternion r = t.rotation;
			Vector3 p = t.position;
			Vector3 forward = r * Vector3.forward;
			Plane[] planes = new Plane[6];
			if (camera.orthographic)
			{
				float hh = camera.orthographicSize, hw = hh * camera.aspect;
				planes[0] = new Plane(r * Vector3.right, p + r * new Vector3(-hw, 0f, 0f));
				planes[1] = new Plane(r * Vector3.left, p + r * new Vector3(hw, 0f, 0f));
				planes[2] = new Plane(r * Vector3.up, p + r * new Vector3(0f, -hh, 0f));
				planes[3] = new Plane(r * Vector3.down, p + r * new Vector3(0f, hh, 0f));
			}
			else
			{
				float tanV = (float)System.Math.Tan(camera.fieldOfView * 0.5f * Mathf.Deg2Rad), tanH = tanV * camera.aspect;
				planes[0] = new Plane(r * new Vector3(1f, 0f, tanH).normalized, p);
				planes[1] = new Plane(r * new Vector3(-1f, 0f, tanH).normalized, p);
				planes[2] = new Plane(r * new Vector3(0f, 1f, tanV).normalized, p);
				planes[3] = new Plane(r * new Vector3(0f, -1f, tanV).normalized, p);
			}
			planes[4] = new Plane(forward, p + forward * camera.nearClipPlane);
			planes[5] = new Plane(-forward, p + forward * camera.farClipPlane);
			return planes;
		}

		/// False when the box lies wholly behind one of the planes.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				Vector3 farthest = c + new Vector3(n.x >= 0f ? e.x : -e.x, n.y >= 0f ? e.y : -e.y, n.z >= 0f ? e.z : -e.z);
				if (Vector3.Dot(n, farthest) + plane.distance < 0f) return false;
			}
			return true;
		}
	}
}

// Part of the Unity engine stand-in: UnityEngine.Camera (nothing drawn; real point mapping for orthographic and perspective views).
namespace UnityEngine
{
	/// The camera looks along its transform's forward (+z) and covers the whole screen; screen
	/// points are pixels from the bottom left of Screen, viewport points run 0..1, z is the depth in
	/// world units in front of the camera.
	public sealed class Camera : Behaviour
	{
		bool m_Orthographic;
		float m_OrthographicSize = 5f;
		float m_FieldOfView = 60f;
		float m_Aspect = -1f;
		float m_NearClipPlane = 0.3f;
		float m_FarClipPlane = 1000f;
		int m_CullingMask = -1;

		/// The first enabled camera tagged "MainCamera" on an active object.
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Engine.AllComponents<Camera>())
				{
					if (cam.enabled && cam.gameObject.activeInHierarchy && cam.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
		/// Half the view's height in world units (orthographic).
		public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
		/// Vertical view angle in degrees (perspective).
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		/// Width over height; the screen's until set.
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f) return m_Aspect;
				return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;
			}
			set { m_Aspect = value; }
		}
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

		Vector3 ToLocal(Vector3 world) { return Quaternion.Inverse(transform.rotation) * (world - transform.position); }

		Vector3 ToWorld(Vector3 local) { return transform.position + transform.rotation * local; }

		/// Half the view's height at the given depth.
		float HalfHeight(float depth)
		{
			return m_Orthographic ? m_OrthographicSize : depth * (float)System.Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = ToLocal(position);
			float hh = HalfHeight(local.z), hw = hh * aspect;
			return new Vector3(0.5f + local.x / (2f * hw), 0.5f + local.y / (2f * hh), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float hh = HalfHeight(position.z), hw = hh * aspect;
			return ToWorld(new Vector3((position.x - 0.5f) * 2f * hw, (position.y - 0.5f) * 2f * hh, position.z));
		}

		/// The camera covers the whole screen.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
		}

		/// A ray from the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		/// False when all corners of the box lie beyond one side of the view volume.
		internal bool Sees(Bounds bounds)
		{
			Vector3 min = bounds.min, max = bounds.max;
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
				corners[i] = ToLocal(new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z));
			float aspectNow = aspect;
			for (int side = 0; side < 6; side++)
			{
				bool allOut = true;
				foreach (Vector3 c in corners)
				{
					float hh = HalfHeight(c.z), hw = hh * aspectNow;
					bool outside;
					switch (side)
					{
						case 0: outside = c.z < m_NearClipPlane; break;
						case 1: outside = c.z > m_FarClipPlane; break;
						case 2: outside = c.x < -hw; break;
						case 3: outside = c.x > hw; break;
						case 4: outside = c.y < -hh; break;
						default: outside = c.y > hh; break;
					}
					if (side >= 2 && !m_Orthographic && c.z <= 0f) outside = false;
					if (!outside) { allOut = false; break; }
				}
				if (allOut) return false;
			}
			return true;
		}
	}
}

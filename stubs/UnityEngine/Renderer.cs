// Part of the Unity engine stand-in: UnityEngine.Renderer and MeshRenderer (values held, nothing drawn).
namespace UnityEngine
{
	public class Renderer : Component, ICloneHook
	{
		bool m_Enabled = true;
		Material m_SharedMaterial;
		// True when m_SharedMaterial is the instance this renderer made on a read of `material`.
		bool m_OwnsMaterial;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_OwnsMaterial = false; }
		}

		/// The renderer's own copy of its material, made from sharedMaterial on first read, as Unity does.
		public Material material
		{
			get
			{
				if (!m_OwnsMaterial && m_SharedMaterial != null)
				{
					Material copy = new Material(m_SharedMaterial);
					copy.name = m_SharedMaterial.name + " (Instance)";
					m_SharedMaterial = copy;
					m_OwnsMaterial = true;
				}
				return m_SharedMaterial;
			}
			set { m_SharedMaterial = value; m_OwnsMaterial = false; }
		}

		/// World box of the text, the mesh or else a unit box, through the object's transform.
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds();
				Vector3 min = local.min, max = local.max;
				Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
					world.Encapsulate(transform.TransformPoint(corner));
				}
				return world;
			}
		}

		Bounds LocalBounds()
		{
			TextMesh text = GetComponent<TextMesh>();
			if (text != null) return text.LocalBounds();
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null && filter.sharedMesh.vertexCount > 0) return filter.sharedMesh.bounds;
			// No text or mesh: a unit box.
			return new Bounds(Vector3.zero, Vector3.one);
		}

		/// True when the renderer is on, its object active, and its box meets the view of an enabled camera.
		public bool isVisible
		{
			get
			{
				if (!m_Enabled || !gameObject.activeInHierarchy) return false;
				Bounds b = bounds;
				foreach (Camera cam in Engine.AllComponents<Camera>())
				{
					if (!cam.enabled || (cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
					if (cam.Sees(b)) return true;
				}
				return false;
			}
		}

		void ICloneHook.OnCloned()
		{
			// A clone shares the original's instance until it reads `material` and gets its own.
			m_OwnsMaterial = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}
}

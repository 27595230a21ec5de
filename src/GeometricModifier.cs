using UnityEngine;

/// <summary>
/// Base of the components that change the GeometricPrimitive on their object, such as its UVs.
/// </summary>
public abstract class GeometricModifier : MonoBehaviour {

	private GeometricPrimitive _primitive;

	public GeometricPrimitive primitive {
		get {
			if (_primitive == null)
				_primitive = GetComponent<GeometricPrimitive>();
			return _primitive;
		}
	}

	/// <summary>
	/// True when this modifier writes the primitive's uvTiling and uvOffset.
	/// </summary>
	public abstract bool modifiesUV { get; }
}

// Stands in for the Visualizer Studio audio-visualizer plug-in (VisManager, VisBasePropertyModifier,
// VisFrequencyController and the VisualizerStudio namespace) and for its VS.Debug type: the names the
// scripts use, doing nothing.
using UnityEngine;

/// <summary>
/// The visualizer's manager component.
/// </summary>
public class VisManager : MonoBehaviour
{
}

/// <summary>
/// A component driven by a manager and a controller.
/// </summary>
public class VisBasePropertyModifier : MonoBehaviour
{
	public VisManager Manager { get; set; }

	public VisFrequencyController Controller { get; set; }
}

/// <summary>
/// A frequency controller, found on the manager's object.
/// </summary>
public class VisFrequencyController : MonoBehaviour
{
}

namespace VisualizerStudio
{
	/// <summary>
	/// Only here so that `using VisualizerStudio;` finds the namespace.
	/// </summary>
	internal class NamespaceMarker
	{
	}
}

namespace VS
{
	/// <summary>
	/// The plug-in's Debug type, named by a using alias; no member is used.
	/// </summary>
	public static class Debug
	{
	}
}

using UnityEngine;

/// <summary>
/// The debug tools a debug build's scenes hold, placed only when the host starts with --debug: the debug keys'
/// caller and the profile panel in the menu, the effect testers in the game, points on click in the HUD.
/// </summary>
public static partial class Scenes
{
	/// <summary>
	/// Set by the host's --debug option: the scenes then hold the debug tools.
	/// </summary>
	public static bool debug;

	/// <summary>
	/// Menu: the object DebugSettings' keys run through (it carries the profile panel), a start that forgets the
	/// last submitted name, and an editor-only object that goes on load.
	/// </summary>
	static void MenuDebugObjects()
	{
		GameObject caller = new GameObject("DebugCaller");
		caller.AddComponent<DebugCaller>();
		caller.AddComponent<PlayerProfileDebug>();

		Add<ClearPlayerPrefs>("ClearPlayerPrefs").keyToDelete = "LastSumbmittedPlayerName";
		Add<DestroyOnLoad>("EditorNotes");
	}

	/// <summary>
	/// Game: the effect preview and the old/new effect comparison (fired at the mouse), a watch on a material, and
	/// the game scene's own start button, which goes when the menu is there.
	/// </summary>
	static void GameDebugObjects(Transform root, Material watched)
	{
		FxPreview preview = Add<FxPreview>("FxPreview", root);
		DebugParticles("PreviewBurst", preview.transform);

		FxComparison comparison = Add<FxComparison>("FxComparison", root);
		comparison.particleFx = new ParticleFx[] { DebugFxPair("Blast", comparison.transform), DebugFxPair("Combo", comparison.transform) };

		Add<MaterialDebugger>("MaterialDebugger", root).materialToWatch = watched;

		DebugGameSceneExitButton exit = Add<DebugGameSceneExitButton>("DebugExitButton", root);
		exit.gameObject.AddComponent<BoxCollider>().size = new Vector3(10f, 4f, 1f);
	}

	/// <summary>
	/// HUD: a points display wherever the mouse clicks, through the game camera (loaded before the HUD, it outlives
	/// the HUD's own).
	/// </summary>
	static void GuiDebugObjects(GameGUIManager gui)
	{
		gui.gameObject.AddComponent<PointDisplayDebug>().useCamera = GameObject.Find("Game Camera").camera;
	}

	/// <summary>
	/// An effect in its old form (a legacy emitter) and its new one (a particle system), each under a container.
	/// </summary>
	static ParticleFx DebugFxPair(string name, Transform parent)
	{
		ParticleFx fx = new ParticleFx();
		fx.oldFxSystem = new GameObject(name + "Old");
		fx.oldFxSystem.transform.parent = parent;
		ParticleEmitter emitter = Add<ParticleEmitter>(name, fx.oldFxSystem.transform);
		emitter.emit = false;
		emitter.minEnergy = emitter.maxEnergy = 0.5f;
		fx.newFxSystem = new GameObject(name + "New");
		fx.newFxSystem.transform.parent = parent;
		DebugParticles(name, fx.newFxSystem.transform);
		return fx;
	}

	static ParticleSystem DebugParticles(string name, Transform parent)
	{
		ParticleSystem system = Add<ParticleSystem>(name, parent);
		system.playOnAwake = false;
		system.loop = false;
		system.emissionRate = 60f;
		system.startLifetime = 0.5f;
		system.duration = 0.5f;
		return system;
	}
}

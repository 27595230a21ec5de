using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the end credits hold beside the typed credit: the bubbles that fall with a title and a name and burst into
/// their letters when the credits' own cursor clicks them (the HUD's cursor and the game's are hidden there), and
/// the roll that lists the credits file on C.
/// </summary>
public static partial class Scenes
{
	static void CreditObjects(Transform credits, TextAsset creditsFile)
	{
		// The credits' camera has the game camera's view; the cursor casts through it.
		Camera camera = Add<Camera>("CreditsCamera", credits);
		camera.orthographic = true;
		camera.orthographicSize = 30f;
		camera.transform.position = new Vector3(0f, 0f, -50f);
		camera.cullingMask = ~((1 << UiLayer) | (1 << ModalLayer));

		LockedCursorMover cursor = Add<LockedCursorMover>("CreditsCursor", credits);
		cursor.transform.position = new Vector3(0f, 0f, -30f);
		cursor.cameraToUse = camera;
		cursor.camerasToTest = new List<Camera> { camera };
		cursor.xDistanceFromCamera = 50f;
		cursor.yDistanceFromCamera = 28f;
		UiQuad("CursorDot", cursor.transform, new Vector2(1f, 1f), Vector3.zero, Color.white);

		CreditBubbleSpawner spawner = Add<CreditBubbleSpawner>("CreditBubbles", credits);
		spawner.credits = Text("credit-pairs.txt");
		spawner.creditBubblePrefab = CreditBubblePrefab();
		spawner.maxDownwardForce = 8f;
		spawner.spawnDelay = 3f;

		// The roll lists downward from the top left of the view.
		CreditRoll roll = Add<CreditRoll>("CreditRoll", credits);
		roll.transform.position = new Vector3(-48f, 27f, 0f);
		roll.credits = creditsFile;
		roll.creditContainer = Engine.MakePrefab(new GameObject("CreditLine"));
		roll.creditTitle = CreditGlyphPrefab("CreditTitleLetter", 1.5f);
		roll.creditName = CreditGlyphPrefab("CreditNameLetter", 1f);
		roll.creditSpacing = 2.5f;
		roll.kernTitles = 1.4f;
		roll.kernNames = 1f;
	}

	/// <summary>
	/// A bubble: a falling sphere with its collider, the burst it plays, and the explosion that holds its letters.
	/// </summary>
	static CreditBubble CreditBubblePrefab()
	{
		GameObject go = new GameObject("CreditBubble");
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<SphereCollider>().radius = 4f;
		GameMesh(go, "CreditBubble", new Vector3(8f, 8f, 8f));
		CreditBubble bubble = go.AddComponent<CreditBubble>();
		bubble.sphere = GameBlock("Sphere", go.transform, Vector3.zero, new Vector3(7f, 7f, 7f), "CreditBubbleSphere").renderer;
		bubble.explosionParticles = GameParticles("BubbleBurst", go.transform);

		CreditExplosion explosion = Add<CreditExplosion>("Letters", go.transform);
		bubble.creditExplosion = explosion;
		explosion.letterPrefab = CreditLetterPrefab();
		explosion.letterParticles = GameParticles("LetterSparkle", explosion.transform);
		explosion.letterParticleExplosion = GameParticles("LetterBurst", explosion.transform);
		explosion.verticalOffset = 4f;
		explosion.kerning = 0.4f;
		Engine.MakePrefab(go);
		return bubble;
	}

	/// <summary>
	/// A letter of a bubble: its text, a body that flies off once the letters have settled, and a rainbow flash
	/// (off until the name's letters turn it on).
	/// </summary>
	static CreditLetter CreditLetterPrefab()
	{
		TextMesh text = UiLabel("CreditLetter", null, "", Vector3.zero, 2f);
		GameObject go = text.gameObject;
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<BoxCollider>().size = new Vector3(1.8f, 3.2f, 1f);
		CreditLetter letter = go.AddComponent<CreditLetter>();
		letter.textMesh = text;
		letter.flasher = go.AddComponent<RainbowFlasher>();
		letter.flasher.enabled = false;
		letter.minAnimationTime = 0.5f;
		letter.maxAnimationTime = 1f;
		Engine.MakePrefab(go);
		return letter;
	}

	/// <summary>
	/// A letter of the roll, of the given size.
	/// </summary>
	static GameObject CreditGlyphPrefab(string name, float size)
	{
		return Engine.MakePrefab(UiLabel(name, null, "", Vector3.zero, size).gameObject);
	}
}

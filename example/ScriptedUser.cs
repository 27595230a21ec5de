using UnityEngine;

/// <summary>
/// The scripted user of the example. On the menu it clicks Play; in the game it moves the cursor with the mouse onto
/// the lowest pill of its colour (or an extra life) and fires, and switches colour when only pills of the other
/// colour fall; at level PauseLevel it pauses once and resumes; from level LastLevel on it lets the pills through,
/// shoots the tablets of the frenzy, and on the game-over dialog types its name, submits it to the local board and
/// opens that board through the menu (on Steam the dialog submits by itself and the board opens on the friends).
/// </summary>
public class ScriptedUser
{
	public string PlayerName = "ROSE";
	public int LastLevel = 5;
	public int PauseLevel = 2;
	public bool Done;

	static readonly string[] ToTheBoard = { "ExitButton", "MenuButton", "ScoreboardsButton", "NormalButton" };

	Vector3 buttonSeen;
	bool paused;
	bool submitted;
	int clicks;
	int wait;

	/// <summary>
	/// Sets the input of the next frame from what the screen shows.
	/// </summary>
	public void Frame()
	{
		Engine.SetAxis("Mouse X", 0f);
		Engine.SetAxis("Mouse Y", 0f);
		GameManager game = Settings<GlobalReferenceSettings>.Instance == null ? null : Settings<GlobalReferenceSettings>.Instance.game;
		if (game == null || wait-- > 0) return;
		if (submitted)
		{
			if (clicks < ToTheBoard.Length && Click(ToTheBoard[clicks])) clicks++;
			Done = clicks == ToTheBoard.Length && wait < -180;
		}
		else if (game.CheckIfAttractMode())
		{
			Click("PlayButton");
		}
		else if (game.tutorial.gameObject.activeInHierarchy)
		{
			Engine.ClickMouse(0);
		}
		else if (game.CheckIfGamePaused())
		{
			Click("ResumeButton");
		}
		else if (game.CheckIfGameOver())
		{
			EnterName();
		}
		else if (game.CheckIfGameRunning() && game.currentLevel == PauseLevel && !paused)
		{
			Engine.PressKey(KeyCode.Escape);
			paused = true;
			wait = 60;
		}
		else if (game.cursor.gameObject.activeInHierarchy && (game.currentLevel < LastLevel || game.CheckIfGameEnd()))
		{
			Shoot(game);
		}
	}

	/// <summary>
	/// Moves the menu cursor onto the button and clicks it once the button stands still; true once clicked.
	/// </summary>
	public bool Click(string button)
	{
		GameObject target = GameObject.Find(button);
		LockedCursorMover cursor = Settings<GlobalHudSettings>.Instance.cursorSettings.cursor;
		if (target == null || !cursor.gameObject.activeInHierarchy) return false;
		bool still = target.transform.position == buttonSeen;
		buttonSeen = target.transform.position;
		if (!MoveTo(cursor, buttonSeen, 0.05f) || !still) return false;
		Engine.ClickMouse(0);
		wait = 90;
		return true;
	}

	void Shoot(GameManager game)
	{
		Transform target = null;
		bool otherColour = false;
		foreach (Enemy pill in Object.FindObjectsOfType<Enemy>())
		{
			if (!pill.collider.enabled || !OnScreen(pill.transform)) continue;
			if (pill.killsPeople && pill.colorId != game.player.colorId) otherColour = true;
			else if (target == null || pill.transform.position.y < target.position.y) target = pill.transform;
		}
		foreach (Powerup powerup in Object.FindObjectsOfType<Powerup>())
		{
			if (powerup.type == PowerupType.ExtraLife && OnScreen(powerup.transform)) target = powerup.transform;
		}
		if (target == null && otherColour)
		{
			Engine.PressButton("Color Change");
			wait = 10;
		}
		else if (target != null && MoveTo(game.cursor, target.position + target.rigidbody.velocity * Program.FrameTime, 0.5f))
		{
			Engine.PressButton("Fire");
			wait = 6;
		}
	}

	static bool OnScreen(Transform t)
	{
		return Mathf.Abs(t.position.x) < 50f && Mathf.Abs(t.position.y) < 28f;
	}

	/// <summary>
	/// Clears the name field, types the name key by key and presses Return.
	/// </summary>
	void EnterName()
	{
		GameOverModalContent dialog = Object.FindObjectOfType<GameOverModalContent>();
		// On Steam there is no name form: the dialog submits the score itself.
		if (dialog != null && PlayerPrefs.GetInt("ScoreLogged") == 1) submitted = true;
		if (dialog == null || !dialog.submitScoreSection.activeInHierarchy) return;
		string field = dialog.submitNameTextMesh.text.Replace("|", "");
		wait = 8;
		if (!PlayerName.StartsWith(field))
		{
			Engine.PressKey(KeyCode.Backspace);
			Engine.SetInputString("\b");
		}
		else if (field.Length < PlayerName.Length)
		{
			char c = PlayerName[field.Length];
			Engine.PressKey(KeyCode.A + (c - 'A'));
			Engine.SetInputString(c.ToString());
		}
		else
		{
			Engine.PressKey(KeyCode.Return);
			submitted = true;
			wait = 120;
		}
	}

	/// <summary>
	/// Moves the cursor by the mouse axes toward the point; true once it is there (within the distance).
	/// </summary>
	public static bool MoveTo(LockedCursorMover cursor, Vector3 point, float within)
	{
		Vector3 d = point - cursor.transform.position;
		d.z = 0f;
		float scale = d.magnitude < within ? 0f : Mathf.Min(d.magnitude, 4f) / d.magnitude / (Settings<InputSettings>.Instance.mouseSensitivityScale * cursor.sensitivity);
		Engine.SetAxis("Mouse X", d.x * scale);
		Engine.SetAxis("Mouse Y", d.y * scale);
		return scale == 0f;
	}
}

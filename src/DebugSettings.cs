/*
 * Debug tools kept as settings. A table maps keys to method names, and while the panel is toggled
 * on with Tab, a key press runs the matching method to change the profile, spawn powerups, destroy
 * enemies or jump between levels. Actions that need a game are skipped when no object named "Game"
 * carries a GameManager. OnGUI lists the bindings while the panel is active, and GetDebugText
 * builds filler text from a text asset.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Binds one key to the name of a DebugSettings method. gameRequired marks actions that need a
/// running game.
/// </summary>
[System.Serializable]
public class DebugKey
{
	public string actionName;
	public KeyCode keyCode;
	public bool gameRequired;
}

public class DebugSettings : Settings<DebugSettings>
{
	public bool useBJDebugProducts;
	public TextAsset descriptionText;
	public DebugKey[] debugKeys;
	public bool debugActive;
	
	private AchievementSettings _achSettings { get { return Settings<AchievementSettings>.Instance; } }
	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }
	
	private GameManager __gameManager;
	private GameManager _gameManager
	{ 
		get 
		{ 
			// The result is cached, but the search repeats on every access until a GameManager is
			// found.
			if (__gameManager == null)
			{
				GameObject go = GameObject.Find("Game");
				if (go != null)
				{
					__gameManager = go.GetComponent<GameManager>();
				}
			}
			
			return __gameManager; 
		}
	}
	
	private DebugCaller __debugCaller;
	private DebugCaller _debugCaller 
	{
		get
		{
			if (__debugCaller == null)
			{
				__debugCaller = (DebugCaller) FindObjectOfType(typeof(DebugCaller));
			}
			
			return __debugCaller;
		}
	}
	
	private Dictionary<string, KeyCode> __debugKeyDictionary;
	private Dictionary<string, KeyCode> _debugKeyDictionary
	{
		get
		{
			if (__debugKeyDictionary == null)
			{
				__debugKeyDictionary = new Dictionary<string, KeyCode>();
				
				foreach (var d in debugKeys)
				{
					// Dictionary.Add throws if two keys share an action name.
					__debugKeyDictionary.Add(d.actionName, d.keyCode);
				}
			}
			
			return __debugKeyDictionary;
		}
	}
	
	void OnGUI ()
	{
		if (debugActive == false) return;
		
		foreach(var debug in debugKeys)
		{
			GUILayout.Label(debug.keyCode + ": " + debug.actionName);
		}
	}
	
	public void UpdateDebug()
	{
		if (Input.GetKeyDown(KeyCode.Tab))
			ToggleDebugPanel();
		
		// While the panel is off, only Tab is handled.
		if (debugActive == false) return;
		
		foreach(var debug in debugKeys)
		{
			// The break runs at most one action per frame, from the first bound key pressed. A
			// skipped game action lets later keys still be checked.
			if (Input.GetKeyDown(debug.keyCode))
			{		
				if (debug.gameRequired && CheckIfGameUnavailable()) continue;
				// Passes the action name to Reflection.CallFunctionByName with this object as the
				// target, so each name must match a method of this class.
				Reflection.CallFunctionByName(this, debug.actionName, null);
				break;
			}
		}
	}
	
	public void CallFunctionByName(object script, string actionName)
	{	
		System.Type t = this.GetType();
		// NonPublic is needed because the action methods are private. An unknown name leaves
		// methodInfo null, and the Invoke call then throws.
		var methodInfo = t.GetMethod(actionName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);		
		methodInfo.Invoke(this, null);
	}
	
	public bool CheckIfGameUnavailable()
	{
		return _gameManager == null;
	}
	
	private void IncreaseVitaminBalance()
	{
		_profile.balance += 10000;
	}
	
	private void DecreaseVitaminBalance()
	{
		_profile.balance -= 10000;
	}
	
	private void RemoveRandomAchievement()
	{
		AchievementInfo ach = _profile.RemoveRandomAchievement();
		
		if (ach == null)
		{
			return;
		}
		
		UpdateAchievementModal(ach.achievement);
	}
	
	private void AddRandomAchievement()
	{
		Achievement ach = _achSettings.GetRandomAchievement();
		
		// Returns when every achievement is already earned, which also ends the retries below.
		if (_achSettings.GetTotalAchievementCount() == _profile.GetEarnedAchievementCount())
		{
			return;
		}
		
		// If the pick is already earned, a fresh random pick is made.
		if (_profile.CheckIfAchievementEarned(ach))
		{
			AddRandomAchievement();
		}
		else
		{
			_profile.EarnAchievement(ach);
			Debug.Log("Earning achievement.");
		}
		
		UpdateAchievementModal(ach);
	}
	
	private void ExplodeAllPills()
	{
		_gameManager.powerups.ExplodeAllPills();
	}
	
	private void ExplodeAllPillsByPlayerColor()
	{
		var list = _gameManager.enemies.GetAllOnScreenPillsByColor(Settings<ColorSettings>.Instance.playerColorId);
		
		foreach (var p in list)
		{
			_gameManager.powerups.ExplodePill(p, true);
		}
	}
	
	private void DestroyAllEnemiesWithColor()
	{
		_gameManager.DestroyAllEnemies(true);
	}
	
	private void DestroyAllEnemiesWithoutColor()
	{
		_gameManager.DestroyAllEnemies(false);
	}
	
	private void SpawnPowerupBomb()
	{
		_gameManager.powerups.SpawnPowerup(0);
	}
	
	private void SpawnPowerupClear()
	{
		_gameManager.powerups.SpawnPowerup(1);
	}
	
	private void SpawnPowerupSlowmo()
	{
		_gameManager.powerups.SpawnPowerup(2);
	}
	
	private void SpawnPowerupInvincible()
	{
		_gameManager.powerups.SpawnPowerup(3);
	}
	
	private void SpawnPowerupExtraLife()
	{
		_gameManager.powerups.SpawnPowerup(4);
	}
	
	private void SpawnPowerupBigHead()
	{
		_gameManager.powerups.SpawnPowerup(5);
	}
	
	private void SpawnAvailablePowerup()
	{
		_gameManager.powerups.SpawnPowerup();
	}
	
	private void SpawnAntiPowerup()
	{
		_gameManager.enemies.SpawnNewAntiPowerup();
	}
	
	private void CompleteCourse()
	{
		_gameManager.levels.ForceBeatGame();
		_gameManager.levels.AdvanceLevel();
	}
	
	private void ExitGame()
	{
		_gameManager.StopGameImmediately();
	}
	
	private void LoseLife()
	{
		_gameManager.lives.LoseLife();
	}
	
	private void UnlockAllChallengeLevels()
	{
		// Sets each of the four challenge types to 50.
		ProfileManager.GetCurrentProfile().SetBonusLevelDatum(LevelType.Acceleration, 50);
		ProfileManager.GetCurrentProfile().SetBonusLevelDatum(LevelType.Flood, 50);
		ProfileManager.GetCurrentProfile().SetBonusLevelDatum(LevelType.Minefield, 50);
		ProfileManager.GetCurrentProfile().SetBonusLevelDatum(LevelType.Reaction, 50);
	}
	
	private void UnlockAllCheckpoints()
	{
		ProfileManager.GetCurrentProfile().SetHighestLevelReached(100);
	}
	
	private void LockAllCheckpoints()
	{
		// Uses the override, unlike SetHighestLevelReached above, so the highest level can be
		// lowered to 1.
		ProfileManager.GetCurrentProfile().OverrideHighestLevelReached(1);
	}
	
	private void ClearBonusLevelData()
	{
		ProfileManager.GetCurrentProfile().ClearBonusLevelData();
	}
	
	private void SetPenultimateLevel()
	{
		ProfileManager.GetCurrentProfile().SetStartLevel(97);
	}
	
	private void PlayerProfileDebug()
	{
		GameObject.Find("DebugCaller").GetComponent<PlayerProfileDebug>().TogglePanel();
	}
	
	private void DebugCurrentLeaderboard()
	{
		Settings<LeaderboardSettings>.Instance.DebugCurrentLeaderboard();
	}
	
	private void UpdateAchievementModal(Achievement ach)
	{
		// Acts only when an achievements modal clone is open.
		GameObject go = GameObject.Find("AchievementsModal(Clone)");
		
		if (go == null)
		{
			return; 
		}
		
		var content = go.GetComponent<AchievementModalContent>();
		content.UpdateAchievement(ach);
	}
	
	private void ToggleDebugPanel()
	{
		debugActive = !debugActive;
	}
	
	public string GetDebugText(int minLength)
	{
		// Trimming strips the '\r' left behind by splitting on '\n', along with any padding.
		var lines = descriptionText.text.Split('\n');
		
		for (var i = 0; i < lines.Length; ++i)
		{
			lines[i] = lines[i].Trim();
		}
		
		var text = string.Empty;
		
		// Starts at a random line and appends trimmed lines until the text reaches minLength
		// characters or the lines run out, so the result may be shorter.
		for (var i = Random.Range(0, lines.Length); i < lines.Length; ++i)
		{
			text += lines[i] + " ";
			if (text.Length >= minLength) break;
		}
		
		return text;
	}
}

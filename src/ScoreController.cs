/*
 * Computes the points for enemy hits and the end-of-level bonuses from GameSettings and the
 * GameManager's current level. Two flags track which clear bonus can still be earned:
 * ResetScoreBonuses sets both, the Disallow methods clear them, and GetLevelStats and
 * GetLevelBonus read them. The perfect bonus takes precedence over the no-miss bonus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreController : MonoBehaviour 
{
	public GameManager game;
	
	private int _currentLevel { get { return game.currentLevel; } }

	/// <summary>
	/// Both are evaluated left to right in integer math: at level 3 with maxComboBonus 100, the
	/// perfect bonus is 600 and the combo bonus is 3*100*3/2 = 450.
	/// </summary>
	private int _perfectBonus { get { return _currentLevel * _gameSettings.maxComboBonus * 2; } }
	private int _comboBonus { get { return _currentLevel * _gameSettings.maxComboBonus * 3/2; } }

	private bool _comboBonusReady = false;
	private bool _perfectBonusReady = false;
		
	private ComboController _combos { get { return game.combos; } }
	private ScoreManager _scoreManager { get { return game.scoreManager; } }
	private GameGUIManager _guiManager { get { return game.guiManager; } }

	private GameSettings _gameSettings { get { return game.gameSettings; } }
	
	public void ResetScoreBonuses ()
	{
		_comboBonusReady = true;
		_perfectBonusReady = true;
	}

	public void DisallowAllBonuses ()
	{
		_perfectBonusReady = false;
		_comboBonusReady = false;
	}

	/// <summary>
	/// Besides clearing only the perfect flag, this reports a shield impact kill and awards
	/// shieldKillScoreValue points.
	/// </summary>
	public void DisallowPerfectBonus ()
	{
		_scoreManager.ReportShieldImpactKill();
		_scoreManager.ReportPointGain(_gameSettings.shieldKillScoreValue);


		_perfectBonusReady = false;
	}

	/// <summary>
	/// Clears the perfect flag too, so neither clear bonus remains.
	/// </summary>
	public void DisallowComboBonus ()
	{
		_comboBonusReady = false;
		_perfectBonusReady = false;
	}

	public int GetSameColorEnemyHitScore ()
	{
		return _gameSettings.pillDeathComboScoreValue;
	}



	public int GetSameColorEnemyHitBonus (int colorId, bool pillSaved)
	{
		int bonus = _combos.GetComboBonus();
		if (pillSaved)
		{
			bonus = GetPillSavedBonus(bonus);
		}
		return bonus;
	}

	/// <summary>
	/// Either adds pillSaveBonus or multiplies by it, truncating toward zero: 75 with a multiplier
	/// of 1.5 gives 112.
	/// </summary>
	public int GetPillSavedBonus (int points)
	{
		if (_gameSettings.pillSaveAddOrMul)
		{
			points += (int) _gameSettings.pillSaveBonus; 
		}else{
			points = (int) (points * _gameSettings.pillSaveBonus);
		}
		return points;
	}

	public int GetDifferentColorEnemyHitScore (bool pillSaved)
	{
		int killBonus = _gameSettings.pillDeathScoreValue; 		

		if (pillSaved){
			killBonus = GetPillSavedBonus(killBonus);
		}

		return killBonus;
	}

	public void ApplyTabletPatternKilledBonus (Vector3 pos)
	{
		_scoreManager.ReportPointGain(_gameSettings.tabletPatternKillPointBonus);
		_guiManager.SpawnPointsDisplay(pos + Vector3.up, _gameSettings.tabletPatternKillPointBonus, 0, true);
	}
	
	public List<LevelStatInfo> GetLevelStats ()
    {
        int levelBonus = _gameSettings.levelAdvanceBonus * _currentLevel; 
        List<LevelStatInfo> outputList = new List<LevelStatInfo>();
 
        outputList.Add(new LevelStatInfo("Score", _scoreManager.currentScore));
        outputList.Add(new LevelStatInfo("Level " + _currentLevel + " Complete", levelBonus));

        int totalBonus = levelBonus;

        // Only one clear bonus is listed. Listing it also reports a perfect or flawless clear to
        // the score manager, so each call reports again.
        if (_perfectBonusReady)
        {
            totalBonus += _perfectBonus;
            outputList.Add(new LevelStatInfo("Perfect Bonus", _perfectBonus)); 
            game.scoreManager.ReportPerfectClear();
        }
        else if (_comboBonusReady)
        {
            totalBonus += _comboBonus;
            outputList.Add(new LevelStatInfo("No Miss Bonus", _comboBonus));
            game.scoreManager.ReportFlawlessClear();
        }
        return outputList;
	}
	
	public List<LevelStatInfo> GetGameStats ()
    {
        List<LevelStatInfo> outputList = new List<LevelStatInfo>();

        outputList.Add(new LevelStatInfo("Score", _scoreManager.currentScore));

        return outputList;
	}

	public int GetLevelBonus ()
	{
        // Unlike the stat list, this uses the level before the current one: at level 1 the base
        // part is 0.
        int levelBonus = _gameSettings.levelAdvanceBonus * (_currentLevel - 1); 

        if (_perfectBonusReady){
            levelBonus += _perfectBonus;
        }
        else if (_comboBonusReady){
            levelBonus += _comboBonus;
        }
        return levelBonus;
	}

	public IEnumerator WaitThenUpdateScore ()
	{
		yield return new WaitForSeconds(2f);

		// Hands the score data to the first GameOverScreenManager found, if any, then resets the
		// stats in every case.
		if (FindObjectsOfType(typeof(GameOverScreenManager)).Length > 0) (FindObjectsOfType(typeof (GameOverScreenManager))[0] as GameOverScreenManager).SetStats(_scoreManager.GetScoreData());
		_scoreManager.ResetStats();
	}
}

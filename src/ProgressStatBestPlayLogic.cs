/*
 * Supplies the stat strings for the best-play range, each read from the current profile's best
 * score data. ProgressStatDisplay calls these methods through reflection, using each position
 * info's name, so renaming a method breaks its lookup.
 */
using UnityEngine;

public class ProgressStatBestPlayLogic : ProgressStatLogic
{
	public string Score()
	{
		// n0 adds group separators and drops decimals, so 1234567 becomes 1,234,567 in a
		// comma-grouping culture.
		return string.Format("{0:n0}", _scoreData.finalScore);
	}
	
	public string AverageCombo()
	{
		return _scoreData.averageCombo.ToString();
	}
	
	public string Level()
	{
		return _scoreData.levelReached.ToString();
	}
	
	public string MaxCombo()
	{
		return _scoreData.highCombo.ToString();
	}
	
	public string PowerupsUsed()
	{
		return _scoreData.powerupsUsed.ToString();
	}
	
	public string FavoritePowerup()
	{
		// Any powerup type not listed here falls through to NONE.
		switch (_scoreData.favoritePowerup) {
		case PowerupType.BigHead:
			return "EMBIGGENER";
		case PowerupType.Bomb:
			return "BOMB SWEEP";
		case PowerupType.Clear:
			return "LIGHTNING";
		case PowerupType.Gunship:
			return "GUNSHIP";
		case PowerupType.Invincibility:
			return "INVINCIBILITY";
		case PowerupType.Monochrome:
			return "MONOCHROME";
		case PowerupType.SlowMo:
			return "SLOW MO";
		case PowerupType.TabletSwitch:
			return "TABLETIZER";
		}
		
		return "NONE";
	}
	
	public string Accuracy()
	{
		// Accuracy is taken as a 0–1 fraction: 0.8765 shows as 87.65%.
		return (_scoreData.GetAccuracy() * 100f).ToString("F2") + "%";
	}
	
	public string PerfectClears()
	{
		return _scoreData.perfectClears.ToString();
	}
	
	public string FlawlessClears()
	{
		return _scoreData.flawlessClears.ToString();
	}
	
	public string RainbowBonuses()
	{
		return _scoreData.rainbowBonuses.ToString();
	}
	
	public string TabletFrenzy()
	{
		// Shows the frenzy count against the game-over tablet count from gameplay settings, for
		// example 3 / 10.
		return _scoreData.tabletFrenzyCount.ToString() + " / " + Settings<GameplaySettings>.Instance.gameOverTabletCount.ToString();
	}
	
	public string MGEarned()
	{
		return _scoreData.mgEarned.ToString();
	}
	
	private ScoreData _scoreData {
		get {
			return _profile.bestScoreData;
		}
	}

}

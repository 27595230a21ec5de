/*
 * Supplies the stat strings for the lifetime range from the current profile's lifetime score data.
 * ProgressStatDisplay reaches these methods through reflection by name, so their names must stay
 * in step with the position infos.
 */
using UnityEngine;

public class ProgressStatLifetimeLogic : ProgressStatLogic
{
	public string Score()
	{
		// Formats the score with group separators and no decimals.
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
		// Unlisted powerup types return NONE.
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
		// Scales the 0–1 accuracy to a percentage with two decimals, so 0.25 shows as 25.00%.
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
		// Shows the frenzy count over the game-over tablet count from gameplay settings.
		return _scoreData.tabletFrenzyCount.ToString() + " / " + Settings<GameplaySettings>.Instance.gameOverTabletCount.ToString();
	}
	
	public string MGEarned()
	{
		return _scoreData.mgEarned.ToString();
	}
	
	private ScoreData _scoreData {
		get {
			// Read from the current profile on each access.
			return _profile.lifetimeScoreData;
		}
	}
	
}

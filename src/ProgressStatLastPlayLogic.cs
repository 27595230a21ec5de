/*
 * Supplies the stat strings for the last-play range from the current profile's most recent score
 * data. ProgressStatDisplay finds these methods through reflection by name, so their names must
 * match the position infos'.
 */
using UnityEngine;

public class ProgressStatLastPlayLogic : ProgressStatLogic
{

	public string Score()
	{
		// n0 gives grouped digits with no decimals, for example 1,234,567.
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
		// Powerup types not listed here return NONE.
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
		// The 0–1 accuracy is scaled to a percentage with two decimals, so 0.5 shows as 50.00%.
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
		// Shows the count out of the game-over tablet count set in gameplay settings.
		return _scoreData.tabletFrenzyCount.ToString() + " / " + Settings<GameplaySettings>.Instance.gameOverTabletCount.ToString();
	}

	public string MGEarned()
	{
		return _scoreData.mgEarned.ToString();
	}

	private ScoreData _scoreData {
		get {
			// Fetched on every access, so each stat reflects the latest play at call time.
			return _profile.GetMostRecentScoreData();
		}
	}

}

/*
 * Tracks the player's lives and a fragment counter. Lives start at the configured count, rise to a
 * maximum before turning into a bonus, and fall on LoseLife; each time the counter reaches the
 * configured threshold, it asks for an extra-life powerup and starts over. Life changes are passed
 * to the indicators and to the game manager on the same object.
 */
using UnityEngine;

public class PlayerLives : MonoBehaviour
{
    public int currentLives { get { return _currentLives; } }

    private int _numFrags;
    private int _currentLives;
    private LifeIndicators _indicators;

    private GameManager _gameManager;

    private void Start()
    {
        _gameManager = GetComponent<GameManager>();
    }

    public void ResetLives()
    {
        _currentLives = GameSettings.getSettings().numLives;
        if (_indicators != null)
        {
            _indicators.InitialGameSetup();
        }
        ResetFrags();
    }

    private void ResetFrags()
    {
        _numFrags = 0;
    }

    public void AddLife()
    {
        if (_currentLives < GameSettings.getSettings().maxLives)
        {
            _gameManager.MakeGUICallout("Extra Life");
            _currentLives++;
            _indicators.GainLife(_currentLives);
        }
        else
        {
            MaxLivesBonus();
        }
    }

    public void LoseLife()
    {
        _currentLives--;
        _indicators.LoseLife(_currentLives);
        _gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LifeLost);
    }

    private void MaxLivesBonus()
    {
        _gameManager.MakeGUICallout("Max Lives Bonus", "Bonus Points: " + GameSettings.getSettings().maxLivesBonus);
        _gameManager.ReportMaxLivesBonus();
    }

    public bool CheckNoLivesLeft()
    {
        if (_currentLives <= 0)
        {
            return true;
        }
        return false;
    }

    public void IncrementFragCounter()
    {
        _numFrags++;
        if (_numFrags >= GameSettings.getSettings().fragsToExtraLife)
        {
            SpawnExtraLifePowerup();
            // The counter restarts even when the game manager refuses the extra life, so with a
            // threshold of 10 the next chance comes after ten more.
            ResetFrags();
        }
    }

    private void SpawnExtraLifePowerup()
    {
        if (_gameManager.CheckIfExtraLifeAllowed())
        {
            // SendMessage calls SpawnPowerup on components of this same GameObject, passing the
            // powerup type as an int.
            SendMessage("SpawnPowerup", (int)PowerupType.ExtraLife);
        }
    }

    private void SetLifeIndicatorsReference(LifeIndicators indicators)
    {
        _indicators = indicators;
    }
}

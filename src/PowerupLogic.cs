/*
 * Carries out the action of each powerup and anti-powerup pickup. Every action takes the pickup's
 * Transform and a GenericVariable whose int or float value is the action's amount. Most actions
 * fire a PowerupActivate achievement event and report the use to the score manager. They hand the
 * lasting work, such as timers, particles and enemy changes, to PowerupManager. Clear, SlowMo and
 * Invincibility switch combos off when their GameSettings flag is set, and PowerupManager turns
 * combos back on when slow motion ends or invincibility is cancelled.
 */
using UnityEngine;

public class PowerupLogic : MonoBehaviour
{
	//Cached variables
	private GameManager __game;
	/// <summary>
	/// Found once with FindObjectOfType on first use and then cached; a destroyed GameManager
	/// compares equal to null in Unity, so it is looked up again.
	/// </summary>
	private GameManager _game { get { if (__game == null) { __game = (GameManager)FindObjectOfType(typeof(GameManager)); } return __game; } }
	private PlayerLives _lives { get { return _game.lives; } }
	private PowerupManager _powerups { get { return _game.powerups; } }
    private GameSettings _gameSettings { get { return _game.gameSettings; } }

    void Update()
    {
    }

    #region Powerup Actions
    public void Clear(Transform t, GenericVariable data)
    {
        _game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupActivate);
        _powerups.SpawnElectricEffect(t, data.intValue);
        if (_gameSettings.powerupClearNoCombo) _game.TurnOffCombos();
        _game.scoreManager.ReportPowerupUsed(PowerupType.Clear);
    }

    public void SlowMo(Transform t, GenericVariable data)
    {
        float duration = data.floatValue;
        _powerups.PrepareSlowMo(duration);
        _game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupActivate);

        if (_gameSettings.powerupSlowMoNoCombo) _game.TurnOffCombos();
        _game.scoreManager.ReportPowerupUsed(PowerupType.SlowMo);
    }

    public void Invincibility(Transform t, GenericVariable data)
    {
        float duration = data.floatValue;
        _game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupActivate);

        int palette = ColorManager.instance.GetPaletteId();
        _powerups.PrepareInvincibility(duration, palette);
        // Stops every coroutine running on ColorManager, so none of its own color changes keeps
        // running alongside the per-frame SetColors calls in PowerupManager.UpdateInvincibility.
        ColorManager.instance.StopAllCoroutines();

        if (_gameSettings.powerupInvincibleNoCombo) _game.TurnOffCombos();
        _game.scoreManager.ReportPowerupUsed(PowerupType.Invincibility);
    }

    public void ExtraLife(Transform t, GenericVariable data)
    {
        // Below the life cap, one effect flies to the life indicator; at or above it, eight
        // effects burst outward instead. AddLife runs in both cases.
        if (_game.currentLives < _gameSettings.maxLives)
        {
            _powerups.SpawnExtraLifeEffect(t);
        }
        else
        {
            _powerups.SpawnRadialLifeEffects(t);
        }
        _lives.AddLife();
    }

    public void TabletSwitch(Transform t, GenericVariable data)
    {
        int conversionCount = data.intValue;

        _powerups.SwitchTablets(conversionCount);
        _game.scoreManager.ReportPowerupUsed(PowerupType.TabletSwitch);
    }

    public void Bomb(Transform t, GenericVariable data)
    {
        _game.scoreManager.ReportPowerupUsed(PowerupType.Bomb);
        var bombDamage = data.intValue;
        _game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupActivate);
        var AllPillEnemies = _game.GetAllOnScreenPills();
        // Keeps only enemies that kill people, then only the first bombDamage of them. With ten
        // such pills and bombDamage 3, indices 0 to 2 explode; with bombDamage 0, none do.
        for (int i = AllPillEnemies.Count - 1; i >= 0; i--)
        {
            if (!AllPillEnemies[i].killsPeople)
            {
                AllPillEnemies.RemoveAt(i);
            }
        }

        if (AllPillEnemies.Count > bombDamage)
        {
            AllPillEnemies.RemoveRange(bombDamage, AllPillEnemies.Count - bombDamage);
        }

        foreach (Enemy e in AllPillEnemies)
        {
            e.SetExplody(true);
            _powerups.BombPowerup(e.transform.position, e.colorId);
        }
    }
    #endregion

    # region AntiPowerup Actions
    public void Monochrome(Transform t, GenericVariable data)
    {
        _game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupActivate);
        _game.scoreManager.ReportPowerupUsed(PowerupType.Monochrome);

        // The burst uses the player's configured color id, not the pickup's.
        int playerColorId = Settings<ColorSettings>.Instance.playerColorId;
        _powerups.SpawnSingleColorEffect(t, playerColorId);
    }

    public void Flashbang(Transform t, GenericVariable data)
    {
        _powerups.SpawnFlashbang();
    }

    public void BigHead(Transform t, GenericVariable data)
    {
        _game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupActivate);
        _game.scoreManager.ReportPowerupUsed(PowerupType.BigHead);
        _powerups.BigHead(data.floatValue);
    }

    public void Gunship(Transform t, GenericVariable data)
    {
        _game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupActivate);
        _game.scoreManager.ReportPowerupUsed(PowerupType.Gunship);
        _powerups.PrepareGunshipMode(data.floatValue);
    }
    #endregion

}

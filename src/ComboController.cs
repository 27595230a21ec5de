/*
 * Tracks the player's running combo, a count of consecutive fuse kills, and drives what follows
 * from it: music ambience level, the combo bar, max-combo callouts and achievements, powerup drops
 * and score bonuses. IncreaseComboLength and ResetCombo are the entry points for kills and deaths.
 * Every setting and collaborator is read through the game reference on each access, so game must
 * be assigned before any call. When the settings override the combo, both kills and resets set it
 * to the fixed override length instead of counting.
 */
using UnityEngine;

public class ComboController : MonoBehaviour {
	public GameManager game;
	
	/// <summary>
	/// This flag only gates IncreaseComboLength; resets still run while combos are off.
	/// </summary>
	private bool _allowCombos = true;
	
	private int _currentComboLength;
	private int _currentComboStage;
	
	public void TurnOffCombos() {
		_allowCombos = false;
	}
	
	public void TurnOnCombos() {
		_allowCombos = true;
	}
	
	public void IncreaseComboLength() { // call this whenever the player kills a fuse
		if (!_allowCombos) { return; }
		if (game.CheckIfBeatGame()) { return; }
		if(_gameSettings.overrideGameCombo){
			_currentComboLength = _gameSettings.overrideComboLength;
		} else {
			_currentComboLength++;
		}
		// Ambience rises with the combo: with a default powerup frequency of 5, a combo of 6 gives
		// 6 / 15 = 0.4.
		_musicSettings.SetAmbienceLevel((float)_currentComboLength/(Settings<PowerupSettings>.Instance.defaultPowerupFrequency*3));
		CheckMaxCombo();
		// Pro challenges still get ambience and max-combo callouts, but the combo bar and powerup
		// drops are skipped.
		if (game.CheckIfProChallenge()) { return; }
		_comboBar.ReportCurrentCombo(_currentComboLength);
		CheckPowerupDrop();
	}
	
	public void ResetCombo(bool shouldForceReset = false) { // call this when the player dies
		// ignore if combo resetting isn't allowed, but do the reset action if it's a force
		if (!game.CheckIfComboResetAllowed() && !shouldForceReset) { return; }
		// With the override on, a death only restores the fixed length: no lost-combo achievement,
		// no logging and no ambience reset, though the bar is still updated.
		if (_gameSettings.overrideGameCombo) {
			_currentComboLength = _gameSettings.overrideComboLength;
		} else {
			// Only a nonzero combo counts as lost, so dying with no combo fires nothing.
			if (_currentComboLength > 0) {
				game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LoseCombo);
				_scoreManager.LogComboLength(_currentComboLength);
			}
			ResetComboData();
			// In a pro challenge the combo bar is not told about the reset.
			if (game.CheckIfProChallenge()) { return; }
			_scores.DisallowComboBonus();
			_musicSettings.SetAmbienceLevel(0);
		}
		_comboBar.ReportCurrentCombo(_currentComboLength);
	}
	
	/// <summary>
	/// Skips the permission, override and pro-challenge checks of ResetCombo, fires no achievement
	/// and does not update the combo bar.
	/// </summary>
	public void ResetComboRegardless() {
		ResetComboData();
		
		_scores.DisallowComboBonus();
		_musicSettings.SetAmbienceLevel(0);
	}
	
	public string GetComboText() { // what should the BoxDeath say?
		if (_currentComboLength == 0) { return string.Empty; }
		// For example, length 12 with a max of 10 gives "12X + MAX COMBO".
		return string.Empty + _currentComboLength + "X"+(_currentComboLength >=_maxComboLength?" + MAX":string.Empty)+" COMBO";
	}
	
	public int GetComboBonus() {
		int bonus = 0;
		// For example, with max 10 and length 9, 9 + 1 reaches 10, so the bonus is the flat max
		// bonus less one pill-death value. Shorter combos get length × multiplier × pill value,
		// truncated: length 4, multiplier 0.5 and value 100 give 200.
		if ((_currentComboLength + 1) >= _maxComboLength) { // +1 for the exploding barrel
			bonus = _gameSettings.maxComboBonus - _gameSettings.pillDeathComboScoreValue;
		} else {
			bonus = (int)(Mathf.Min(_currentComboLength, _maxComboLength) * _gameSettings.comboMultiplier * _gameSettings.pillDeathComboScoreValue);
		}
		return bonus;
	}
	
	public void MaybeSpawnComboBreakerPopup(Vector3 position) {
		if (_currentComboLength > 0) {
			_guiManager.SpawnDisplay(position, 0, 0, false, string.Empty+_currentComboLength+"X COMBO LOST");
		}
		// The popup shows for any nonzero combo, but the sound and callout wait for the configured
		// threshold.
		if (_currentComboLength >= _gameplaySettings.comboLossCalloutThreshold) {
			_sfxSettings.PlaySound("LostCombo");
			_guiManager.AddStringCallout("COMBO BREAKER", string.Empty + _currentComboLength + " LOST", false);
		}
	}
	
	public void ForceMaxCombo() { // call this for new player experience
		// Three times the max is itself a multiple of the max, so the combo text shows MAX.
		_currentComboLength = _maxComboLength * 3;
	}
	
	private void AdvanceComboStage() {
		_currentComboStage++;
	}
	
	private void CheckMaxCombo() {
		// Fires each time the length lands on a multiple of the max: with a max of 10, at 10, 20,
		// 30 and so on.
		if (ReachedMaxComboCheckpoint()) {
			game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.MaxCombo);
			_guiManager.DoComboCallout(_currentComboLength);
			_sfxSettings.PlaySound("MaxCombo");
		}
	}
	
	private void CheckPowerupDrop() {
		// A drop needs all three: the drop point, powerups enabled with the game not yet beaten,
		// and at least one equipped powerup.
		if (ReachedPowerupDropPoint() && _combosShouldSpawnPowerups && ProfileManager.GetCurrentProfile().GetEquippedPowerups().Count > 0) {
			_sfxSettings.PlaySound("PowerupDrop");
			_powerupManager.SpawnPowerup();
		}
	}
	
	/// <summary>
	/// Sums the first nextStageLimit stage lengths: lengths {3, 5} with a limit of 2 give 8.
	/// </summary>
	private int GetComboStageThreshold(int nextStageLimit) {
		int comboThresholdNeeded = 0;
		for (int i = 0; i < nextStageLimit; i++) {
			comboThresholdNeeded += _gameSettings.comboStageLengths[i];
		}
		return comboThresholdNeeded;
	}
	
	private void ResetComboData() {
		// Also clears the game's own kills-to-combo counter, so both counts restart together.
		game.killsToCombo = 0;
		game.scores.DisallowComboBonus();
		_currentComboLength = 0;
		_currentComboStage = 0;
	}
	
	
	
	private bool ReachedNextComboStage() {
		return _currentComboLength >= GetComboStageThreshold(_currentComboStage + 1);
	}
	
	private bool ReachedMaxCombo() {
		return _currentComboStage > _gameSettings.numComboStages - 1;
	}
	
	private bool ReachedPowerupDropPoint() { // when the powerup should drop
		// With a frequency of 5, powerups drop at combo 5, 10, 15 and so on.
		return _currentComboLength != 0 && _currentComboLength % powerupFrequency == 0;
	}
	
	private bool ReachedMaxComboCheckpoint() { // when we have to re-up the max combo
		return _currentComboLength != 0 && _currentComboLength % _maxComboLength == 0;
	}
	
	private int _maxComboLength { get { return _gameplaySettings.maxComboLength; } }
	
	private bool _combosShouldSpawnPowerups { get { return !_gameSettings.dontUsePowerups && !game.CheckIfBeatGame(); } }
	
	private AnimatedComboBar _comboBar { get { return _guiManager.comboBar; } }
	
	/// <summary>
	/// The setter changes the length directly, with none of the side effects of IncreaseComboLength
	/// or ResetCombo.
	/// </summary>
	public int currentComboLength {
		get { return _currentComboLength; }
		set { _currentComboLength = value; }
	}
	
	public int powerupFrequency { get { return _gameSettings.powerupFrequency; } }
	private ScoreController _scores { get { return game.scores; } }
	private GameGUIManager _guiManager { get { return game.guiManager; } }
	private PatternManager _patternManager { get { return game.patternManager; } }
	private PowerupManager _powerupManager { get { return game.powerups; } }
	private ScoreManager _scoreManager { get { return game.scoreManager; } }
	private GameSettings _gameSettings { get { return game.gameSettings; } }
	private GameplaySettings _gameplaySettings { get { return game.gameplaySettings; } }
	private MusicSettings _musicSettings { get { return game.musicSettings; } }
	private SfxSettings _sfxSettings { get { return game.sfxSettings; } }
}

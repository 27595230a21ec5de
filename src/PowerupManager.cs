/*
 * Spawns powerup pickups and runs the timed effects they start: invincibility color cycling, slow
 * motion, gunship mode and big heads, plus tablet conversion, bombs and life effects. Each pickup
 * is created under pillContainer with a random downward velocity and tracked in _activePowerups
 * until PowerupDied removes it. Update checks the invincibility, slow-motion and gunship flags
 * each frame and advances their timers. Gunship entry and exit and big-head scaling run as
 * coroutines that change Time.timeScale or enemy sizes. Prepare methods start an effect, and the
 * End, Cancel and Reset methods stop it, restoring time scale, combos, music and palette.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using VisualizerStudio;

public class PowerupManager : MonoBehaviour
{
	/// <summary>
	/// All the private helper properties at the bottom reach enemies, GUI, levels, particles and
	/// settings through this GameManager, so it must be assigned before any of them is used.
	/// </summary>
	public GameManager game;
	//The prefabs to protect and buff roons
	public Powerup[] powerupPrefabs;

	public Transform pillContainer;
	public ElectricEffect electricEffectPrefab;
	public ExtraLifeEffect extraLifeEffectPrefab;
	public SingleColorEffect singleColorEffectPrefab;
	public SingleColorBurst singleColorBurstPrefab;
	public ParticleSystem tabletSwitchEffectPrefab;
    public FlashbangEffect flashbangEffectPrefab;

    public Powerup antiPowerupPrefab;
    //The colors used when orbs are invincible
    //Invincible orbs shouldn't lerp between Palette colors
    public Color[] invincibilityColors;

    /// <summary>
    /// Color shown on odd flash phases during the invincibilityTimeout window that follows the main
    /// invincibility duration.
    /// </summary>
    public Color invincibilityTimeoutColor;
    /// <summary>
    /// Length in seconds of the flashing window that follows invincibilityDuration.
    /// </summary>
    public float invincibilityTimeout;
    /// <summary>
    /// Number of timeout-color flashes in that window; each flash and each gap lasts
    /// invincibilityTimeout / (2 × flashes) seconds.
    /// </summary>
    public int invincibilityTimeoutFlashes;
    private Color _currentInvincibilityColor;
    public float slowMoScale;
    /// <summary>
    /// Total slow-motion length in real-time seconds, because _slowMoTimer adds deltaTime divided
    /// by timeScale.
    /// </summary>
    private float _slowMoDuration;
    private float _slowMoTimer;
	private bool _isSlowMo;
    private float invincibilityDuration { get { return _invincibilityDuration; } set { _invincibilityDuration = value; } }
    private float _invincibilityDuration;
    /// <summary>
    /// Color-index steps per second when cycling invincibilityColors; a value of 2 blends through
    /// two colors each second.
    /// </summary>
    public float colorChangeSpeed;
    //Seconds after invincibility has terminated traits to correct their color
    public float invincibilityOffset;
    private bool _isInvincible;
    /// <summary>
    /// Scaled seconds elapsed since PrepareInvincibility reset it to 0.
    /// </summary>
    private float _timer;
    private float _gunshipDuration;
    private bool _isGunship;
    private bool _isBigHead;
    private float _bigHeadDuration;
    //The ID of the invincibility trait's original palette
    private int _originalPalette;
    private Palette _invincibilityPalette;
    /// <summary>
    /// Fractional position in invincibilityColors: the whole part picks the color, and the fraction
    /// sets the blend toward the next color.
    /// </summary>
    private float _currentInvincibilityColorId;

    /// <summary>
    /// Seconds over which the slow-motion lerp factors run from 0 to 1.
    /// </summary>
    private const float SLOW_MO_TIME = 0.6f;

    [HideInInspector]
    public int bombPowerupSlot;
    [HideInInspector]
    public int invinciblePowerupSlot;
    [HideInInspector]
    public int lightningPowerupSlot;
    [HideInInspector]
    public int slowmoPowerupSlot;
    [HideInInspector]
    public int tabletizerPowerupSlot;

    //Powerups that are currently in the scene
    private List<Powerup> _activePowerups;

    /// <summary>
    /// The list must exist before ResetPowerups, which kills pickups through it; the same palette
    /// object is reused for every invincibility.
    /// </summary>
    void Start()
	{
        _invincibilityPalette = new Palette();
        _activePowerups = new List<Powerup>();
        ResetPowerups();
    }


    void Update()
    {
        if (_isInvincible)
        {
            UpdateInvincibility();
        }

        // Slow motion holds for the first 90% of its duration, eases back during the last 10%, and
        // ends once the timer reaches the duration. With a 10 s duration, time is slowed from 0 to
        // 9 s, eases from 9 to 10 s, and ends at 10 s.
        if (_isSlowMo)
        {
			//Take a Second for Palette Lerp
			if (_slowMoTimer < _slowMoDuration * 0.9f)
			{
				DoSlowMo();
			} 
			else if (_slowMoTimer < _slowMoDuration)
			{
				PrepareEndSlowMo();
			} 
			else
			{
				EndSlowMo ();
			}

            // Dividing by timeScale turns scaled frame time back into real time, so the slowdown
            // does not stretch its own duration; at scale 0.5, a 0.01 s delta counts as 0.02 s.
            _slowMoTimer += Time.deltaTime / Time.timeScale;
        }

        if (_isGunship)
        {
            UpdateGunship();
        }
    }
    #region Basic Powerup Functions
    //Called from GUIManager, this should remove any ongoing Powerup effects
    public void ResetPowerupEffects()
    {
        //Invincibility
        if (_isInvincible)
        {
			// Each effect ends only when its flag shows it running, so idle effects fire no end
			// events or music resets. Invincibility ends here without its timeout flashes, and
			// MakePlayerVincible then restores music and the level palette.
			CancelInvincibility();
			MakePlayerVincible();
        }

        //Gunship
        if (_isGunship)
        {
            CancelGunship();
        }

        //Slow Mo
        if (_isSlowMo)
        {
            EndSlowMo();
        }

        //Big Head
        if (_isBigHead)
        {
            EndBigHead();
        }
    }

    public void ResetFinaleEffects()
    {
        // Unlike ResetPowerupEffects, both calls run whether or not the effect is active, so
        // EndSloMo fires and combos turn on even when slow motion was not running.
        EndSlowMo();
        EndBigHead();
    }

    //Destroy all powerups
    public void ResetPowerups()
    {
        KillAllPowerups();
    }
    #endregion

    #region Powerup Spawing
    /*	public Powerup random;
	Spawns a single powerup of a random type.
	=================================================*/
    public void SpawnPowerup()
    {
        // Uses a position along the top emitter and a random equipped non-gunship prefab; a null
        // prefab makes the call do nothing.
        SpawnPowerup(GetPowerupSpawnPos(), GetPowerupByFrequency());
    }

    /*	public Powerup random;
    Spawns a single powerup of a random type.
    @POSITION Position to spawn powerup
    ================================================*/
    public void SpawnPowerup(Vector3 pos)
    {
        SpawnPowerup(pos, GetPowerupByFrequency());
    }

    /*	public void SpawnPowerup(GameObject);
	Spawns a single powerup of the specifed type. This function is 
	invoked remotely by the GameStats class. This is currently the only 
	way for the GameStats class to delay the spawn of a Powerup.
	@TYPE Type of powerup to spawn (1)
	=================================================*/
    public void SpawnPowerup(int type)
    {
        // type must be a valid index into powerupPrefabs.
        SpawnPowerup(GetPowerupSpawnPos(), type);
    }

    public void SpawnPowerup(Powerup prefab)
    {
        SpawnPowerup(GetPowerupSpawnPos(), prefab);
    }

    public void SpawnPowerup(Vector3 pos, int type)
    {
        SpawnPowerup(pos, powerupPrefabs[type]);
    }

    public void SpawnPowerup(Vector3 pos, Powerup prefab)
    {
        // A null prefab comes from GetNonGunshipPowerup when no non-gunship powerup is equipped;
        // then nothing spawns and nothing is reported.
        if (prefab == null) { return; }

        game.killsToCombo = 0;
        //Instantiate the desired Powerup
        Powerup p = (Powerup)Instantiate(prefab, pos, prefab.transform.rotation);

        //Store it in our Container GameObject
        p.transform.parent = pillContainer;

        //Apply a random force to the Powerup
        float force = (GameSettings.getSettings()).powerupDropForce;
        // Horizontal speed is uniform in [-force, force] and vertical speed is always -force, so
        // every pickup starts moving down. With force 10, x lies between -10 and 10 and y is -10.
        p.rigidbody.velocity = new Vector3(UnityEngine.Random.Range(-force, force), -force, 0f);
        
        //Initialize Powerup
        p.SetManagers(this, game);
        // Integer Range(0, 4) returns 0 to 3. Values 0 and 2 give -100000 torque and values 1 and
        // 3 give +100000, so an extra life spins either way with even odds.
        if (p.type == PowerupType.ExtraLife) p.rigidbody.AddTorque(new Vector3(0, 0, UnityEngine.Random.Range(0, 4) % 2 == 0 ? -100000 : 100000));
        _activePowerups.Add(p);

        game.scoreManager.ReportPowerupSpawned();
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupDrop);
    }

    /* Get the powerup object to be spawned next time a powerup is 
     * spawned based on the powerup configuration
    */
    public Powerup GetPowerupByFrequency()
    {
        return GetNonGunshipPowerup();
    }

    public Powerup GetNonGunshipPowerup()
    {
        List<Powerup> powerups = Settings<PowerupSettings>.Instance.GetEquippedPowerups();
        Powerup foundGunship = null;
        // Stops at the first Gunship entry and removes only that one, then chooses uniformly among
        // the rest; with three remaining entries, each has a one-in-three chance.
        foreach (Powerup p in powerups)
        {
            if (p.type == PowerupType.Gunship)
            {
                foundGunship = p;
                break;
            }
        }

        if (foundGunship != null)
        {
            powerups.Remove(foundGunship);
        }
        if (powerups.Count <= 0)
        {
            // This null reaches SpawnPowerup, which then returns without spawning.
            return null;
        }
        return powerups[UnityEngine.Random.Range(0, powerups.Count)];
    }

    private void UpdatePowerupEmission()
    {
        if (!_levels.CheckIfPowerupLevelType())
        {
        }
    }
    #endregion

    #region Invincible Powerup Functions
    //
    //INVINCIBLE POWERUP FUNCTIONS
    //
    //Called to lerp the player's color
    private void UpdateInvincibility()
    {
        //Generate a temporary palette for the invincibility color
        Palette invincePalette = _invincibilityPalette;

        // The phase depends on _timer. Below invincibilityDuration the colors cycle; from there to
        // duration + invincibilityTimeout they flash; after that the level palette returns.
        float terminationTime = invincibilityDuration + invincibilityTimeout;
        //If the palette was supposed to switch back by now
        if (terminationTime - _timer < 0)
        {
            // Switch back to the original palette
            invincePalette = GetOriginalPalette();

        }
        else if (terminationTime - _timer < invincibilityTimeout)
        {
            //We involke integer division here and strip off all values after the decimal place
            int flashPhase = (int)Mathf.Floor((_timer - invincibilityDuration) / (invincibilityTimeout / (invincibilityTimeoutFlashes * 2)));
            bool isEvenPhase = flashPhase % 2 == 0;
            if (!isEvenPhase)
            {
                //Give the orb the timeout color
                _invincibilityPalette.gamePrimary = _invincibilityPalette.gameSecondary = _invincibilityPalette.gameTertiary = invincibilityTimeoutColor;
            }
            else
            {
                // Even phases show the current level palette, read again from ColorManager every
                // frame.
                _originalPalette = ColorManager.instance.GetPaletteId();
                invincePalette = ColorManager.instance.levels[_originalPalette];
            }

        }
        else
        {
            //Lerp the colors
            this._currentInvincibilityColorId += this.colorChangeSpeed * Time.deltaTime;
            // With four colors and an id of 5.3, colorIndex is 1, nextIndex is 2 and lerpValue is
            // 0.3; the modulo wraps the last color back to the first.
            int colorIndex = ((int)_currentInvincibilityColorId) % invincibilityColors.Length;
            int nextIndex = (colorIndex + 1) % invincibilityColors.Length;

            float lerpValue = _currentInvincibilityColorId - Mathf.Floor(_currentInvincibilityColorId);
            Color pColor = invincibilityColors[colorIndex];
            Color nColor = invincibilityColors[nextIndex];
            Color lerpedColor = _currentInvincibilityColor = Color.Lerp(pColor, nColor, lerpValue);

            //Give the orb our lerped colors
            _invincibilityPalette.gamePrimary = _invincibilityPalette.gameSecondary = _invincibilityPalette.gameTertiary = lerpedColor;
        }

		//Update the palette
		ColorManager.instance.SetColors(invincePalette);
		//Update the timer
		_timer += Time.deltaTime;
        //Completely restore the Player's original color scheme just before the lerping stops
        if (_timer > invincibilityDuration && _timer > invincibilityDuration + invincibilityOffset)
        {
            MakePlayerVincible();
        }

    }

    //Called by PowerupBasic to begin the Player's invincibility
    public void PrepareInvincibility(float duration, int originalPalette)
    {
        // Starting again while invincible restarts the timer and color cycle with the new duration
        // instead of adding it to the old one.
        _invincibilityDuration = duration;
        _originalPalette = originalPalette;

        _timer = 0;
        this._currentInvincibilityColorId = 0;

        MakePlayerInvincible();
    }

    public void MakePlayerInvincible()
    {
        this._isInvincible = true;
        _musicSettings.MakeInvincible();
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.StartInvincibility);
    }

    public void CancelInvincibility()
    {
        this._isInvincible = false;
        // Combos come back on here, undoing the TurnOffCombos that PowerupLogic can apply when
        // invincibility is picked up.
        game.TurnOnCombos();
    }

    public Palette GetOriginalPalette()
    {
        // Also updates _originalPalette to the current level's id as a side effect.
        _originalPalette = ColorManager.instance.GetPaletteId();
        return ColorManager.instance.levels[_originalPalette];
    }


    public void MakePlayerVincible()
    {
        //Stop the lerping
        this._isInvincible = false;
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.EndInvincibility);

        // CancelInvincibility clears the flag again and re-enables combos.
        CancelInvincibility();
		//Get rid of these outdated palette objects, let's just set to the level's default
        _musicSettings.MakeVincible();
        _guiManager.SetColorPaletteToLevelPalette();
    }

    public void ExitEndGameInvincibility()
    {
        // Sets the white palette instead of the level palette, and fires no EndInvincibility
        // event.
        _guiManager.SetWhitePalette();
        CancelInvincibility();
    }
    #endregion

    #region Gunship Mode Functions
    //
    //GUNSHIP MODE FUNCTIONS
    //
    public void PrepareGunshipMode(float duration)
    {
        // A second pickup during gunship mode replaces the remaining time with the new duration
        // instead of adding to it.
        this._gunshipDuration = duration;
        if (!this._isGunship)
        {
            StartCoroutine("EnterGunshipMode");
        }
    }

    public void UpdateGunship()
    {
        // Counts scaled time, so slow motion lengthens gunship mode in real seconds.
        this._gunshipDuration -= Time.deltaTime;
        // Gunship mode ends as the exit starts, so the exit is started once while Deconstruct
        // still runs.
        if (this._gunshipDuration <= 0.0f)
        {
            StartCoroutine("ExitGunshipMode");
            this._isGunship = false;
        }
    }

    public void CrashGunship()
    {
        if (_isInvincible)
        {
            // While invincible, a crash leaves gunship time untouched; otherwise zeroing the
            // duration makes the next UpdateGunship start the exit.
            return;
        }
        this._gunshipDuration = 0;
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.CrashGunship);
    }

    public IEnumerator EnterGunshipMode()
    {
        // The gunship takes the cursor's place and position. Time runs at 0.1 while Construct
        // plays, and _isGunship becomes true only after it finishes, so the countdown starts then.
        this._guiManager.cursor.gameObject.SetActive(false);
        this._guiManager.gunship.gameObject.SetActive(true);
        this._guiManager.gunship.transform.position = this._guiManager.cursor.transform.position;
        Time.timeScale = 0.1f;
        yield return StartCoroutine(this._guiManager.gunship.GetComponent<Gunship>().Construct());
        Time.timeScale = 1;
        this._isGunship = true;
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.StartGunship);
    }

    public IEnumerator ExitGunshipMode()
    {
        // The cursor reappears where the gunship was, and time again runs at 0.1 while Deconstruct
        // plays.
        this._guiManager.cursor.transform.position = this._guiManager.gunship.transform.position;
        Time.timeScale = 0.1f;
        yield return StartCoroutine(this._guiManager.gunship.GetComponent<Gunship>().Deconstruct());
        Time.timeScale = 1;
        this._guiManager.gunship.gameObject.SetActive(false);
        this._guiManager.cursor.gameObject.SetActive(true);
        this._isGunship = false;
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.EndGunship);
    }

    public void CancelGunship()
    {
        // Stopping by string matches the string form of StartCoroutine that launched these
        // coroutines.
        StopCoroutine("EnterGunshipMode");
        StopCoroutine("ExitGunshipMode");
        // Both slow time while they run, so full speed comes back here.
        Time.timeScale = 1;
        this._gunshipDuration = 0;
        this._guiManager.gunship.gameObject.SetActive(false);
        this._guiManager.cursor.gameObject.SetActive(true);
        this._isGunship = false;
    }
    #endregion

    public bool UsingAnyPowerups()
    {
        // Counts every equipped powerup, Gunship included.
        return Settings<PowerupSettings>.Instance.GetEquippedPowerups().Count > 0;
    }

    #region Utility Functions
    //
    //UTILITY FUNCTIONS
    //

    private void Shuffle(List<Powerup> array)
    {
        var n = array.Count;
        while (n > 1)
        {
            // Fisher–Yates step: picks k in [0, n), decrements n, and swaps element k with element
            // n.
            var k = new System.Random().Next(n--);
            var temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
    #endregion

    #region Powerup Actions
    //
    //POWERUP EFFECTS (like spawning particles)
    //
    public void SpawnSingleColorEffect(Transform powerupTransform, int colorId)
    {
        //Create Effect
        SingleColorBurst e = Instantiate(singleColorBurstPrefab) as SingleColorBurst;

        //Initialize
        e.Initialize(game, colorId);
    }

    //Creates a single Electric Flash Effect that will spread towards other oombibs
    public void SpawnElectricEffect(Transform powerupTransform, int totalToKill)
    {
        //Create Effect
        ElectricEffect e = Instantiate(electricEffectPrefab) as ElectricEffect;
        // The effect gets the kill count and the current on-screen pills, then starts spreading
        // from the pickup's position.
        e.SetKillData(totalToKill, game.GetAllOnScreenPills());
        e.gameManager = game;

        //Initialize Effect
        e.StartDestruction(powerupTransform.position);
	}

    public void SpawnExtraLifeEffect(Transform powerupTransform)
    {
        // The effect is parented to the manager and turned toward a point 50 units above the
        // manager, then aimed at the life indicator in the player's color.
        ExtraLifeEffect e = Instantiate(extraLifeEffectPrefab, powerupTransform.position, Quaternion.identity) as ExtraLifeEffect;
        e.transform.parent = this.transform;

        e.transform.LookAt(this.transform.position + Vector3.up * 50);
        e.SetTargets(game.GetLifeIndicator(), game.player.colorId);
        Settings<SfxSettings>.Instance.PlaySound("ExtraLifeDing");
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.ExtraLife);
    }

    public void SpawnRadialLifeEffects(Transform powerupTransform)
    {
        // Eight effects spread 45° apart on a 40-unit circle. Each control point sits 120° further
        // round in one randomly chosen direction, so every path curves the same way.
        int lifeCount = 8;
        float extraLifeRadius = 40;
        float angle = 0;
        float angleIncrement = 360.0f / lifeCount * Mathf.Deg2Rad;

        float spin = UnityEngine.Random.value < 0.5f ? 1f : -1f;
        float spinAngle = spin * 120.0f * Mathf.Deg2Rad;

        int toggler = 0;
        for (int i = 0; i < lifeCount; i++)
        {
            if (i == 0)
            {
                Settings<SfxSettings>.Instance.PlaySound("ExtraLifeDing");
            }
            Vector3 targetPosition =
                powerupTransform.position + new Vector3(Mathf.Cos(angle) * extraLifeRadius, Mathf.Sin(angle) * extraLifeRadius, 0);
            Vector3 controlPosition =
                powerupTransform.position + new Vector3(Mathf.Cos(angle + spinAngle) * extraLifeRadius, Mathf.Sin(angle + spinAngle) * extraLifeRadius, 0);

            ExtraLifeEffect e = Instantiate(extraLifeEffectPrefab, powerupTransform.position, Quaternion.identity) as ExtraLifeEffect;
            e.transform.parent = this.transform;

            e.transform.LookAt(targetPosition);
            // toggler % 2 alternates between 0 and 1 for neighbouring effects.
            e.SetTargets(targetPosition, controlPosition, toggler % 2);

            angle += angleIncrement;
            toggler++;
        }
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LifeOverflow);
        Settings<SfxSettings>.Instance.PlaySound("LifeOverfill");
    }

    public void BigHead(float duration)
    {
        _bigHeadDuration = duration;
        _isBigHead = true;
        Settings<SfxSettings>.Instance.PlaySound("EmbiggenBegin").RespectTimeScale();
        // Stopping and then restarting the coroutine makes a new pickup restart the grow, hold and
        // shrink timings with the new duration.
        StopCoroutine("ScaleToBigHead");
        StartCoroutine("ScaleToBigHead");
    }

    private IEnumerator ScaleToBigHead()
    {
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.BigStart);
        // With duration 10 and bigHeadPercentShrinkGrowPercentage 0.2, enemies grow to double size
        // over 1 s, hold for 8 s, then shrink over 1 s, and BigEnd fires after a further 1 s wait.
        // WaitForSeconds counts scaled time, so slow motion stretches all of this.
        game.enemies.ScaleEnemySizes(Vector3.one * 2, _bigHeadDuration * Settings<GameplaySettings>.Instance.bigHeadPercentShrinkGrowPercentage / 2f);
        yield return new WaitForSeconds(_bigHeadDuration * (1 - Settings<GameplaySettings>.Instance.bigHeadPercentShrinkGrowPercentage));
        //No sound for hitting limit if they lost it
        if(_isBigHead)
        {
            Settings<SfxSettings>.Instance.PlaySound("EmbiggenEnd").RespectTimeScale();
        }
        EndBigHead();
        yield return new WaitForSeconds(_bigHeadDuration * Settings<GameplaySettings>.Instance.bigHeadPercentShrinkGrowPercentage / 2);
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.BigEnd);
    }

    public void EndBigHead()
    {
        _isBigHead = false;
        // Shrinking takes the same duration × percentage / 2 as growing.
        game.enemies.ScaleEnemySizes(Vector3.one, _bigHeadDuration * Settings<GameplaySettings>.Instance.bigHeadPercentShrinkGrowPercentage / 2f);
    }

    public void SpawnFlashbang()
    {
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.Flashbang);
        Instantiate(flashbangEffectPrefab);
    }

    public void Tabletize(bool withTimeout)
    {
        // Every on-screen pill goes to SwapTablets, which converts those that kill people or are
        // anti-powerups.
        List<Enemy> AllPillEnemies = game.GetAllOnScreenPills();
        SwapTablets(AllPillEnemies);
        if (_activePowerups.Count > 0)
        {
            // StartCoroutine runs the body up to its first yield at once, so the powerups are
            // converted during this call.
            StartCoroutine(MakePowerupTabletPattern());
        }
        StartCoroutine(WaitThenDestroyOffScreenEnemies());
    }

    /// <summary>
    /// This function pauses one frame before initiating immediate off screen death on all enemies
    /// This assures that if another powerup was tabletized, all pieces of that tabletized powerup will not be Destroyed
    /// </summary>
    IEnumerator WaitThenDestroyOffScreenEnemies()
    {
        yield return 0;
        _enemies.DestroyAllOffScreenEnemies();
    }
    
    IEnumerator MakePowerupTabletPattern()
    {
        Pattern newPattern = new GameObject().AddComponent<Pattern>();
        List<Powerup> processedPowerups = new List<Powerup>();
        // Walks the list backwards, and extra lives are left alone.
        for (int powerupIndex = _activePowerups.Count - 1; powerupIndex >= 0; powerupIndex--)
        {
            Powerup currentPowerup = _activePowerups[powerupIndex];
            if (currentPowerup.type == PowerupType.ExtraLife)
            {
                continue;
            }
            // Each powerup yields unusedPowerupTabletCount spawns spaced round a circle. With 6,
            // the step is 60°; the powerup rotates by that step after each spawn, so its right
            // vector points to the next spot 3 units out, and it ends back at its starting angle.
            float angleIncrement = 360f / _gameplaySettings.unusedPowerupTabletCount;
            for (int tabIndex = 0; tabIndex < _gameplaySettings.unusedPowerupTabletCount; tabIndex++)
            {
                Transform patternComponent = new GameObject("TempTransform").transform;
                patternComponent.position = currentPowerup.transform.position + currentPowerup.transform.right * 3;
                patternComponent.parent = this.transform;
                // Velocity points straight out from the powerup at a random speed of 30 to 50
                // units.
                Vector3 vel = (patternComponent.position - currentPowerup.transform.position).normalized * UnityEngine.Random.Range(30f, 50f);
                newPattern.AddSpawn(patternComponent, vel, Vector3.zero);

                currentPowerup.transform.rotation = Quaternion.AngleAxis(angleIncrement, Vector3.forward) * currentPowerup.transform.rotation;
            }
            processedPowerups.Add(currentPowerup);
        }

        foreach (Powerup p in processedPowerups)
        {
            // Unity's == null is also true for destroyed objects, so such entries are skipped.
            if (p == null)
            {
                continue;
            }

            //Fire explosion here
            Instantiate(tabletSwitchEffectPrefab, p.transform.position, tabletSwitchEffectPrefab.transform.rotation);

            game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PowerupTabletize);
            p.DestroyForReprieve(true);
        }

        // When spawns is null, the pattern's GameObject is destroyed instead of being passed to
        // the pattern manager.
        if (newPattern.spawns != null)
        {
            game.patternManager.SwapTablets(newPattern, true, false);
        }
        else
        {
            Destroy(newPattern.gameObject);
        }
        yield return false;
    }

    // Converts up to conversionCount pills to tablets
    public void SwitchTablets(int conversionCount)
    {
        List<Enemy> AllPillEnemies = game.GetAllOnScreenPills();

        // remove non-pills
        for (int i = AllPillEnemies.Count - 1; i >= 0; i--)
        {
            if (!AllPillEnemies[i].killsPeople)
            {
                AllPillEnemies.RemoveAt(i);
            }
        }

        // Keeps the first conversionCount pills. With 7 pills and 4 conversions, indices 4 to 6
        // are dropped; a count of 0 empties the list, and SwapTablets returns at once.
        if (AllPillEnemies.Count > conversionCount)
        {
            AllPillEnemies.RemoveRange(conversionCount, AllPillEnemies.Count - conversionCount);
        }

        SwapTablets(AllPillEnemies);
    }

    private void SwapTablets(List<Enemy> toSwap)
    {

        // Empty input returns before any Pattern GameObject is created.
        if (toSwap.Count == 0)
        {
            return;
        }

        Pattern newPattern = new GameObject().AddComponent<Pattern>();

        foreach (Enemy e in toSwap)
        {
            // Only enemies that kill people or are anti-powerups become tablets; others are left
            // as they are.
            if (!e.killsPeople && !e.isAntiPowerup)
            {
                continue;
            }

            ParticleSystem effect = (ParticleSystem)Instantiate(tabletSwitchEffectPrefab, e.transform.position, tabletSwitchEffectPrefab.transform.rotation);
            effect.transform.parent = this.transform;
            // Each tablet spawns at the enemy's transform with a quarter of its velocity, and the
            // enemy is then destroyed without its own effects.
            newPattern.AddSpawn(e.transform, e.rigidbody.velocity * 0.25f);

            e.DestroyWithoutEffects(true);
        }

        game.patternManager.SwapTablets(newPattern, true, false);
    }

    public void PowerupDied(Powerup p)
    {
        this._activePowerups.Remove(p);
    }

    public void KillAllPowerups()
    {
        // The loop ends only when each KillSelf call makes that powerup leave _activePowerups, as
        // PowerupDied does; otherwise index 0 never changes.
        while (_activePowerups.Count > 0)
        {
            _activePowerups[0].KillSelf();
        }
    }

    public void KillAllExtraLives()
    {
        // Searches the whole scene, so it also catches extra lives that are not in
        // _activePowerups.
        UnityEngine.Object[] powerups = FindObjectsOfType(typeof(Powerup));
        foreach (Powerup p in powerups)
        {
            if (p.type == PowerupType.ExtraLife)
            {
                p.KillSelf();
            }
        }
    }
    #endregion

    public Vector3 GetPowerupSpawnPos()
    {
        // x is random in [0, 0.9 × size.x], then shifted back by half the size. With a width of
        // 100, local x falls between -50 and 40, and local y and z are -size.y/2 and -size.z/2.
        Vector3 spawnPos = new Vector3(UnityEngine.Random.value * _topEmitter.size.x * .9f, 0, 0);
        return _topEmitter.transform.TransformPoint(spawnPos - _topEmitter.size / 2f);
    }

    #region Slow Mo

    public void PrepareSlowMo(float duration)
    {
        game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.StartSloMo);
        _isSlowMo = true;
        // Time left on a running slow motion carries over: 3 s into a 5 s run, another 4 s pickup
        // gives a new duration of 6 s with the timer back at 0.
        float timeLeft = _slowMoDuration - _slowMoTimer;
        _slowMoDuration = timeLeft + duration;
        _slowMoTimer = 0;
        Time.timeScale = slowMoScale;
    }
		
    private void DoSlowMo()
	{
		// PrepareSlowMo already set the scale to slowMoScale. The factor reaches 1 after
		// SLOW_MO_TIME (0.6 s), and from then on the music is fully switched to slow motion.
		Time.timeScale = Mathf.Lerp (Time.timeScale, slowMoScale, _slowMoTimer / SLOW_MO_TIME);
        _musicSettings.LerpToSlowMoOn(_slowMoTimer / SLOW_MO_TIME);
	}

    private void PrepareEndSlowMo()
	{
		// The lerp amount is the slow motion left, in SLOW_MO_TIME units; Mathf.Lerp clamps it to
		// the range 0 to 1.
		Time.timeScale = Mathf.Lerp (Time.timeScale, 1f, (_slowMoDuration - _slowMoTimer) / SLOW_MO_TIME);
		// With a 3 s duration, easing starts at 2.7 s, where 0.3 s remain and the factor is 0.5;
		// the factor falls to 0 as the end nears.
		_musicSettings.LerpToSlowMoOff ((_slowMoDuration - _slowMoTimer) / SLOW_MO_TIME);
	}

    private void EndSlowMo()
    {
		game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.EndSloMo);
        _isSlowMo = false;
        Time.timeScale = 1f;
        // Combos turn back on whether or not slow motion switched them off.
        game.TurnOnCombos();
        _musicSettings.ResetSlowMo();
	}
    #endregion

    #region Bomb
    public void ExplodeAllPills()
    {
        List<Enemy> AllPillEnemies = game.GetAllOnScreenPills();

        // Null or empty lists return early, so no coroutine starts.
        if (AllPillEnemies == null || AllPillEnemies.Count <= 0)
        {
            return;
        }

        StartCoroutine(DelayedExplosions(AllPillEnemies));
    }

    public IEnumerator DelayedExplosions(List<Enemy> enemies)
    {
        foreach (Enemy enemy in enemies)
        {
            ExplodePill(enemy);
            // One pill explodes per frame.
            yield return 0;
        }
    }

    public GameObject ExplodePill(Enemy enemy, bool combo = true)
    {
        // Ordinary pills report a hit with combo scoring as requested; tablets and anti-powerups
        // report with both flags false.
        if (!enemy.isTablet && !enemy.isAntiPowerup)
        {
            game.ReportSameColorEnemyHit(enemy.colorId, enemy.transform.position, enemy.transform.localEulerAngles, true, combo);
        } else 
        {
            game.ReportSameColorEnemyHit(enemy.colorId, enemy.transform.position, enemy.transform.localEulerAngles, false, false);
        }

        // The fragment effect is built from the live enemy before Kill runs, and is returned to
        // the caller.
        GameObject fx = enemy.fragFx.PillTouched(new BlastInfo(enemy.transform.position, GameSettings.getSettings().intakeRadius, true, enemy.renderer.isVisible, !enemy.killsPeople));
        enemy.Kill();
        return fx;
    }

    /// <summary>
    /// Play an explosion sound and particle effect, and shake the screen
    /// </summary>
    /// <param name="pos">the position of the explosion for positioning the particle effect</param>
    /// <param name="colorId">the color id passed on to ParticleSystemManager.EmitBombParticles</param>
    public void PlayBombExplosion(Vector3 pos, int colorId) {
        _sfxSettings.PlaySound("Splodeboom"); 
        _particleManager.EmitBombParticles(pos, colorId);
        _guiManager.ShakeCamera();
    }

    public void BombPowerup(Vector3 position, int colorId)
    {
        // Unlike PlayBombExplosion, this only emits particles, with no sound or camera shake.
        _particleManager.EmitBombPowerupParticles(position, colorId);
    }
    #endregion

	#region Utility/Encapsulation Properties

	/// <summary>
	/// Each helper reads through game on every access, so they work only once game is set.
	/// </summary>
	private EnemyController _enemies { get { return game.enemies; } }
	private GameGUIManager _guiManager { get { return game.guiManager; } }
	private LevelController _levels { get { return game.levels; } }
	private ParticleSystemManager _particleManager { get { return game.particleManager; } }
	private GameplaySettings _gameplaySettings { get { return game.gameplaySettings; } }
	private MusicSettings _musicSettings { get { return game.musicSettings; } }
	private SfxSettings _sfxSettings { get { return game.sfxSettings; } }

    public bool isInvincible { get { return this._isInvincible; } }
    public bool isGunship { get { return this._isGunship; } }
    public bool isBigHead { get { return this._isBigHead; } }
    public Color currentInvincibilityColor { get { return _currentInvincibilityColor; } }

    private BoxCollider _topEmitter { get { return _enemies.topEmitter; } }
	
	#endregion
}

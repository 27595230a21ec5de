/*
 * Keeps one player's saved data: currency, lifetime counters, settings, run history, achievements,
 * owned products and bonus-level progress, written through XmlSerializer using the attribute names
 * on each field. Most mutators change a field and then call Save, which hands off to
 * ProfileManager.SaveProfiles. A finished run enters through AddScore, which stamps the current
 * balances on it, pushes stats to Steam when that platform is active, folds the run into running
 * averages and per-field bests, and keeps only the newest 100 runs. Achievements and products are
 * stored as info records and found by guid, with purchases paid out of balance.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using ManagedSteam;

// ####################################################
//    THE PLAYER PROFILE
// --------------------------
// Info about the player. Most of this will be saved/loaded, but no matter
// what do not put gameplay-based information in here.
// ####################################################
[XmlRoot("PlayerProfile")]
[ExecuteInEditMode]
public class PlayerProfile : UniqueObject {
  [XmlAttribute("id")]
  public string id;
  
  [XmlAttribute("name")]
  public string name = "New Profile";
  
  /// <summary>
  /// Spendable currency: purchases and upgrades subtract from it, while AddToBalance adds to it and
  /// lifetimeBalance together.
  /// </summary>
  [XmlAttribute("balance")]
  public int balance = 0;
  
  /// <summary>
  /// Raised alongside balance but never reduced by purchases, so rank and nextRank, which read it,
  /// do not drop when the player spends.
  /// </summary>
  [XmlAttribute("lifetimebalance")]
  public int lifetimeBalance = 0;
  
  /// <summary>
  /// Snapshot of balance taken by UpdateLastStoreBalance; CheckIfShouldUpdateBalance reports
  /// whether balance has moved since then.
  /// </summary>
  [XmlAttribute("laststorebalance")]
  public int lastStoreBalance = 0;
  
  /// <summary>
  /// Read through GetStartLevel, which may return 1 instead of this value.
  /// </summary>
  [XmlAttribute("startlevel")]
  public int startLevel = 1;
  
  [XmlAttribute("highestlevelreached")]
  public int highestLevelReached = 1;
  
  [XmlAttribute("highscore")]
  public int highScore;

  [XmlAttribute("totalpillskilled")]
  public int totalPillsKilled = 0;
  
  [XmlAttribute("totalcolorswitches")]
  public int totalColorSwitches = 0;
  
  [XmlAttribute("totalpowerupsdropped")]
  public int totalPowerupsDropped = 0;
  
  [XmlAttribute("starttrack")]
  public int startTrack = 0;
  
  [XmlAttribute("mousesensitivity")]
  public float mouseSensitivity = 0.125f;
  
  [XmlAttribute("musicvolume")]
  public float musicVolume = 1.0f;
  
  [XmlAttribute("sfxvolume")]
  public float sfxVolume = 1.0f;
  
  [XmlAttribute("flashbangkills")]
  public int flashbangKills = 0;
  
  [XmlAttribute("colorblindnesssetting")]
  public COLORBLINDNESS_SETTING colorblindnessSetting;
  
  [XmlAttribute("showtutorial")]
  public bool showTutorial = true;
  
  [XmlAttribute("showVideoPanels")]
  public bool showVideoPanels = true;
  
  [XmlAttribute("vsync")]
  public int vsync = 0;
  
  [XmlAttribute("isQuickTransitionMode")]
  public bool isQuickTransitionMode = false;
  
  /// <summary>
  /// Number of runs already folded into lifetimeScoreData; AverageNewScore uses it as the weight of
  /// the old average and then increments it.
  /// </summary>
  [XmlAttribute("totalscores")]
  public int totalScores = 0;
  
  /// <summary>
  /// Private, so XmlSerializer does not write it and it is not carried across a reload of the
  /// profile.
  /// </summary>
  private LevelType _lastChallengeModePlayed;
  
  [XmlArray("inventory")]
  [XmlArrayItem("inventoryitem")]
  public List<ProductInfo> inventory = new List<ProductInfo>();
  
  [XmlArray("achievements")]
  [XmlArrayItem("achievemententry")]
  public List<AchievementInfo> achievements = new List<AchievementInfo>();
  /// <summary>
  /// Filled by EarnAchievement during a session and emptied only by ClearRecentAchievements;
  /// excluded from the saved XML.
  /// </summary>
  [XmlIgnore]
  public List<AchievementInfo> recentAchievements = new List<AchievementInfo>();
  
  /// <summary>
  /// Ordered oldest to newest; AddScore appends and trims from the front to keep at most 100
  /// entries.
  /// </summary>
  [XmlArray("scores")]
  [XmlArrayItem("scoreentry")]
  public List<ScoreData> scores = new List<ScoreData>();
  
  [XmlArray("challengescores")]
  [XmlArrayItem("challengescoreentry")]
  public List<ScoreData> challengeScores = new List<ScoreData>();
  
  /// <summary>
  /// Holds the best value of each field on its own, so the fields can come from different runs; the
  /// three accuracy fields are the exception and are replaced together.
  /// </summary>
  [XmlElement("bestscore")]
  public ScoreData bestScoreData = new ScoreData();
  
  /// <summary>
  /// Holds running means of every run passed to AddScore, plus the lifetime powerup list, counts
  /// and favourite.
  /// </summary>
  [XmlElement("lifetimescore")]
  public ScoreData lifetimeScoreData = new ScoreData();
  
  [XmlArray("bonusleveldata")]
  [XmlArrayItem("bonusleveldataentry")]
  public List<BonusLevelDatum> bonusLevelData = new List<BonusLevelDatum>();

  private bool _shouldUpdateStoreBalance = true;

  public PlayerProfile() { }
  
  
  // ---------------------------------------------------
  // Currency
  // ---------
  public void AddToBalance(int amount) {
    balance += amount;
    lifetimeBalance += amount;
    Save();
    
    Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.MGEarned);
  }
  
  
  // ---------------------------------------------------
  // Counters
  // ---------
  public void AddToTotalPillsKilled(int amount) {
    totalPillsKilled += amount;
    Save();
  }

  public void AddToTotalColorSwitches(int amount) {
    totalColorSwitches += amount;
    Save();
  }

  public void AddToTotalPowerupsDropped(int amount) {
    totalPowerupsDropped += amount;
    Save();
  }
  
  public void AddToTotalFlashbangKills(int amount) {
    flashbangKills += amount;
    Save();
  }
  
  /// <summary>
  /// Each owned product counts once plus once per upgrade level, e.g. products at upgrade levels 0
  /// and 2 give 1 + 3 = 4.
  /// </summary>
  public int GetTotalItems() {
    int totalItems = 0;
    
    foreach(ProductInfo product in inventory) {
      totalItems += 1 + product.currentUpgradeLevel;
    }
    
    return totalItems;
  }

  
  // ---------------------------------------------------
  // Setter things
  // ---------

  // Call this after changing something.
  public void Save() {
    // Many setters in this class call this right after changing a field, so each of those changes
    // is written immediately.
    ProfileManager.SaveProfiles();
  }

  /// <summary>
  /// Returns a level to start from without changing the stored field; the local copy shadows
  /// startLevel.
  /// </summary>
  public int GetStartLevel() {
    int startLevel = this.startLevel;
    int numLevels = Settings<ProgressionSettings>.Instance.numLevels;
    
    // Falls back to 1 if the stored level is past the last level (e.g. 31 with numLevels 30) or if
    // the last mode played was Pro.
    if(startLevel > numLevels || _lastChallengeModePlayed == LevelType.Pro) {
      startLevel = 1;
    }
    
    return startLevel;
  }

  public void SetStartLevel(int newStartLevel) {
    startLevel = newStartLevel;
    Save();
  }
  
  /// <summary>
  /// Sets both fields unconditionally, so unlike SetHighestLevelReached it can lower the highest
  /// level reached.
  /// </summary>
  public void OverrideHighestLevelReached(int levelReached) {
    startLevel = levelReached;
    highestLevelReached = levelReached;
    Save();
  }
  
  public void SetHighestLevelReached(int levelReached) {
    // Only ever raises the stored value, though it saves whether or not anything changed.
    if(levelReached > highestLevelReached) {
      highestLevelReached = levelReached;
    }
    
    Save();
  }

  public bool CheckIfGameCompleted() {
    // Counts the game as finished once the highest level reached is at least the configured level
    // count.
    return (highestLevelReached >= Settings<ProgressionSettings>.Instance.numLevels);
  }

  /// <summary>
  /// Not saved; it also switches the leaderboard settings to the matching mode.
  /// </summary>
  public void SetLastChallengeModePlayed(LevelType type) {
    _lastChallengeModePlayed = type;
    
    Settings<LeaderboardSettings>.Instance.SetCurrentLeaderboardMode(type);
  }

  public LevelType GetLastChallengeModePlayed() {
    return _lastChallengeModePlayed;
  }

  public int GetStartTrack() {
    return this.startTrack;
  }
  
  public void SetStartTrack(int newStartTrack) {
    startTrack = newStartTrack;
    Save();
  }
  
  /// <summary>
  /// Players without the "Music" product get 1 track; owners get the integer held in the product's
  /// current data.
  /// </summary>
  public int GetAvailableTrackCount() {
    Product musicProduct = Settings<ProductSettings>.Instance.GetProductByName("Music");
    ProductInfo productInfo = GetProductInfo(musicProduct);
    
    if(productInfo == null) {
      return 1;
    }
    
    return productInfo.GetData().intValue;
  }
  
  /// <summary>
  /// Not owning the "Music" product counts as not having every track.
  /// </summary>
  public bool CheckIfAllTracksPurchased() {
    Product musicProduct = Settings<ProductSettings>.Instance.GetProductByName("Music");
    ProductInfo productInfo = GetProductInfo(musicProduct);
    
    if(productInfo == null) {
      return false;
    }
    
    return productInfo.isFullyUpgraded;
  }
  
  
  /// <summary>
  /// Order matters: balances are stamped first, then Steam stats, averaging, best-value checks,
  /// trimming and finally the save.
  /// </summary>
  public void AddScore(ScoreData score) {
    score.balance = balance;
    score.lifetimeBalance = lifetimeBalance;
    
    scores.Add(score);
    
    // update steam stats
    if(Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM && Steamworks.SteamInterface != null) {
      stats.SetStat("pillskilled", totalPillsKilled);
      stats.SetStat("colorswitches", totalColorSwitches);
      stats.SetStat("powerupdrops", totalPowerupsDropped);
      stats.SetStat("flashbangkills", flashbangKills);
      // Adds one because totalScores is only incremented later, inside AverageNewScore.
      stats.SetStat("lifetimegames", totalScores + 1);
      stats.SetStat("mgearned", lifetimeBalance);
      
      stats.StoreStats();

      // Subscribed after the store request; the handler removes itself when it first runs, so one
      // AddScore produces one log line.
      stats.UserStatsStored += HandleStatsUserStatsStored;
    }
    
    AverageNewScore(score);
    CheckBestScore(score);
    
    // only allow 100 scores
    while(scores.Count > 100) {
      scores.RemoveAt(0);
    }
    
    Save();
  }

  void HandleStatsUserStatsStored (ManagedSteam.CallbackStructures.UserStatsStored value)
  {
    // Unsubscribing here keeps repeated AddScore calls from stacking handlers on the stats
    // interface.
    stats.UserStatsStored -= HandleStatsUserStatsStored;
   
    Debug.Log("STATS STORED!" + value.Result);
  }
  
  /// <summary>
  /// Challenge runs are only recorded and capped at 100; they do not affect averages, bests or
  /// Steam stats.
  /// </summary>
  public void AddChallengeScore(ScoreData score) {
    score.balance = balance;
    score.lifetimeBalance = lifetimeBalance;
    
    challengeScores.Add(score);
    
    while(challengeScores.Count > 100) {
      challengeScores.RemoveAt(0);
    }
    
    Save();
  }
  
  /// <summary>
  /// Each field uses an incremental mean: new = (old × n + x) / (n + 1) with n = totalScores, e.g.
  /// n = 3, old 10, x = 14 gives 44 / 4 = 11. On integer fields the division truncates, e.g. n = 1,
  /// old 3, x = 4 gives 7 / 2 = 3.
  /// </summary>
  private void AverageNewScore(ScoreData score) {
    lifetimeScoreData.averageCombo = (lifetimeScoreData.averageCombo * totalScores + score.averageCombo) / (totalScores + 1);
    lifetimeScoreData.balance = (lifetimeScoreData.balance * totalScores + score.balance) / (totalScores + 1);
    // totalScores is cast to ulong so the product and division run in unsigned 64-bit arithmetic
    // along with the score values.
    lifetimeScoreData.currentScore = (lifetimeScoreData.currentScore * (ulong)totalScores + score.currentScore) / (ulong)(totalScores + 1);
    
    // The lifetime tracker keeps every powerup entry from every averaged run, so it grows with
    // each call.
    foreach(PowerupType powerup in score.powerupTracker) {
      lifetimeScoreData.powerupTracker.Add(powerup);
    }
    // Counts are rebuilt from scratch on each call by tallying the whole lifetime tracker.
    lifetimeScoreData.powerupCounts = new Dictionary<PowerupType, int>();
    foreach(PowerupType powerup in lifetimeScoreData.powerupTracker) {
      if(!lifetimeScoreData.powerupCounts.ContainsKey(powerup)) {
        lifetimeScoreData.powerupCounts.Add(powerup, 0);
      }
      lifetimeScoreData.powerupCounts[powerup]++;
    }
    // find favorite powerup
    int highestPowerupCount = 0;
    // Taken from the lifetime counts; ExtraLife stays the favourite while no powerup has been
    // used.
    PowerupType favoritePowerup = PowerupType.ExtraLife;
    // The comparison is strict, so on a tie the key met first while enumerating the dictionary
    // stays the favourite.
    foreach(PowerupType powerup in lifetimeScoreData.powerupCounts.Keys) {
      if(lifetimeScoreData.powerupCounts[powerup] > highestPowerupCount) {
        highestPowerupCount = lifetimeScoreData.powerupCounts[powerup];
        favoritePowerup = powerup;
      }
    }
    lifetimeScoreData.favoritePowerup = favoritePowerup;
    
    // Uses the same ulong weighting as currentScore above.
    lifetimeScoreData.finalScore = (lifetimeScoreData.finalScore * (ulong)totalScores + score.finalScore) / (ulong)(totalScores + 1);
    lifetimeScoreData.flawlessClears = (lifetimeScoreData.flawlessClears * totalScores + score.flawlessClears) / (totalScores + 1);
    lifetimeScoreData.highCombo = (lifetimeScoreData.highCombo * totalScores + score.highCombo) / (totalScores + 1);
    lifetimeScoreData.levelReached = (lifetimeScoreData.levelReached * totalScores + score.levelReached) / (totalScores + 1);
    lifetimeScoreData.lifetimeBalance = (lifetimeScoreData.lifetimeBalance * totalScores + score.lifetimeBalance) / (totalScores + 1);
    lifetimeScoreData.livesRemaining = (lifetimeScoreData.livesRemaining * totalScores + score.livesRemaining) / (totalScores + 1);
    lifetimeScoreData.mgEarned = (lifetimeScoreData.mgEarned * totalScores + score.mgEarned) / (totalScores + 1);
    lifetimeScoreData.numColorSwitches = (lifetimeScoreData.numColorSwitches * totalScores + score.numColorSwitches) / (totalScores + 1);
    lifetimeScoreData.numDifferentColorEnemiesHit = (lifetimeScoreData.numDifferentColorEnemiesHit * totalScores + score.numDifferentColorEnemiesHit) / (totalScores + 1);
    lifetimeScoreData.numEnemiesHit = (lifetimeScoreData.numEnemiesHit * totalScores + score.numEnemiesHit) / (totalScores + 1);
    lifetimeScoreData.numEnemiesSpawned = (lifetimeScoreData.numEnemiesSpawned * totalScores + score.numEnemiesSpawned) / (totalScores + 1);
    lifetimeScoreData.numKillZoneCollisions = (lifetimeScoreData.numKillZoneCollisions * totalScores + score.numKillZoneCollisions) / (totalScores + 1);
    lifetimeScoreData.numPrimaryInputs = (lifetimeScoreData.numPrimaryInputs * totalScores + score.numPrimaryInputs) / (totalScores + 1);
    lifetimeScoreData.misses = (lifetimeScoreData.misses * totalScores + score.misses) / (totalScores + 1);
    lifetimeScoreData.numSameColorEnemiesHit = (lifetimeScoreData.numSameColorEnemiesHit * totalScores + score.numSameColorEnemiesHit) / (totalScores + 1);
    lifetimeScoreData.numShieldImpactKills = (lifetimeScoreData.numShieldImpactKills * totalScores + score.numShieldImpactKills) / (totalScores + 1);
    lifetimeScoreData.numShieldImpacts = (lifetimeScoreData.numShieldImpacts * totalScores + score.numShieldImpacts) / (totalScores + 1);
    lifetimeScoreData.perfectClears = (lifetimeScoreData.perfectClears * totalScores + score.perfectClears) / (totalScores + 1);
    lifetimeScoreData.powerupsDropped = (lifetimeScoreData.powerupsDropped * totalScores + score.powerupsDropped) / (totalScores + 1);
    lifetimeScoreData.powerupsUsed = (lifetimeScoreData.powerupsUsed * totalScores + score.powerupsUsed) / (totalScores + 1);
    lifetimeScoreData.rainbowBonuses = (lifetimeScoreData.rainbowBonuses * totalScores + score.rainbowBonuses) / (totalScores + 1);
    lifetimeScoreData.tabletFrenzyCount = (lifetimeScoreData.tabletFrenzyCount * totalScores + score.tabletFrenzyCount) / (totalScores + 1);
    lifetimeScoreData.tabletsKilled = (lifetimeScoreData.tabletsKilled * totalScores + score.tabletsKilled) / (totalScores + 1);
    lifetimeScoreData.totalGameTime = (lifetimeScoreData.totalGameTime * totalScores + score.totalGameTime) / (totalScores + 1);
    
    // Must stay last: every formula above relies on totalScores still holding the previous run
    // count.
    totalScores++;
  }
  
  private void CheckBestScore(ScoreData score) {
    // True when no best accuracy has been stored yet, or when the new run's same-colour hits
    // divided by same-colour hits, different-colour hits and misses exceeds it, e.g. 8 / (8 + 1 +
    // 1) = 0.8.
    bool isNewAccuracyBetter = (bestScoreData.numSameColorEnemiesHit <= 0 || bestScoreData.GetAccuracy() < ((float)score.numSameColorEnemiesHit / (float)(score.numSameColorEnemiesHit + score.numDifferentColorEnemiesHit + score.misses)));
    
    bestScoreData.averageCombo = (score.averageCombo > bestScoreData.averageCombo ? score.averageCombo : bestScoreData.averageCombo);
    if(score.currentScore > bestScoreData.currentScore) {
      bestScoreData.currentScore = score.currentScore;
    }
    
    // Runs before powerupsUsed is updated further down, so it compares against the old best; on a
    // tie the newer run's favourite wins.
    if(score.powerupsUsed >= bestScoreData.powerupsUsed) {
      bestScoreData.favoritePowerup = score.favoritePowerup;
    }
    
    bestScoreData.finalScore = (score.finalScore > bestScoreData.finalScore ? score.finalScore : bestScoreData.finalScore);
    bestScoreData.flawlessClears = (score.flawlessClears > bestScoreData.flawlessClears ? score.flawlessClears : bestScoreData.flawlessClears);
    bestScoreData.highCombo = (score.highCombo > bestScoreData.highCombo ? score.highCombo : bestScoreData.highCombo);
    bestScoreData.levelReached = (score.levelReached > bestScoreData.levelReached ? score.levelReached : bestScoreData.levelReached);
    bestScoreData.lifetimeBalance = (score.lifetimeBalance > bestScoreData.lifetimeBalance ? score.lifetimeBalance : bestScoreData.lifetimeBalance);
    bestScoreData.livesRemaining = (score.livesRemaining > bestScoreData.livesRemaining ? score.livesRemaining : bestScoreData.livesRemaining);
    bestScoreData.mgEarned = (score.mgEarned > bestScoreData.mgEarned ? score.mgEarned : bestScoreData.mgEarned);
    bestScoreData.numColorSwitches = (score.numColorSwitches > bestScoreData.numColorSwitches ? score.numColorSwitches : bestScoreData.numColorSwitches);
    // The three accuracy inputs are swapped in as a group so the stored counts still describe a
    // single run's accuracy.
    bestScoreData.numDifferentColorEnemiesHit = (isNewAccuracyBetter ? score.numDifferentColorEnemiesHit : bestScoreData.numDifferentColorEnemiesHit);
    bestScoreData.numEnemiesHit = (score.numEnemiesHit > bestScoreData.numEnemiesHit ? score.numEnemiesHit : bestScoreData.numEnemiesHit);
    bestScoreData.numEnemiesSpawned = (score.numEnemiesSpawned > bestScoreData.numEnemiesSpawned ? score.numEnemiesSpawned : bestScoreData.numEnemiesSpawned);
    bestScoreData.misses = (isNewAccuracyBetter ? score.misses : bestScoreData.misses);
    bestScoreData.numKillZoneCollisions = (score.numKillZoneCollisions > bestScoreData.numKillZoneCollisions ? score.numKillZoneCollisions : bestScoreData.numKillZoneCollisions);
    bestScoreData.numPrimaryInputs = (score.numPrimaryInputs > bestScoreData.numPrimaryInputs ? score.numPrimaryInputs : bestScoreData.numPrimaryInputs);
    bestScoreData.numSameColorEnemiesHit = (isNewAccuracyBetter ? score.numSameColorEnemiesHit : bestScoreData.numSameColorEnemiesHit);
    bestScoreData.numShieldImpactKills = (score.numShieldImpactKills > bestScoreData.numShieldImpactKills ? score.numShieldImpactKills : bestScoreData.numShieldImpactKills);
    bestScoreData.numShieldImpacts = (score.numShieldImpacts > bestScoreData.numShieldImpacts ? score.numShieldImpacts : bestScoreData.numShieldImpacts);
    bestScoreData.perfectClears = (score.perfectClears > bestScoreData.perfectClears ? score.perfectClears : bestScoreData.perfectClears);
    bestScoreData.powerupsDropped = (score.powerupsDropped > bestScoreData.powerupsDropped ? score.powerupsDropped : bestScoreData.powerupsDropped);
    bestScoreData.powerupsUsed = (score.powerupsUsed > bestScoreData.powerupsUsed ? score.powerupsUsed : bestScoreData.powerupsUsed);
    bestScoreData.rainbowBonuses = (score.rainbowBonuses > bestScoreData.rainbowBonuses ? score.rainbowBonuses : bestScoreData.rainbowBonuses);
    bestScoreData.tabletFrenzyCount = (score.tabletFrenzyCount > bestScoreData.tabletFrenzyCount ? score.tabletFrenzyCount : bestScoreData.tabletFrenzyCount);
    bestScoreData.tabletsKilled = (score.tabletsKilled > bestScoreData.tabletsKilled ? score.tabletsKilled : bestScoreData.tabletsKilled);
    bestScoreData.totalGameTime = (score.totalGameTime > bestScoreData.totalGameTime ? score.totalGameTime : bestScoreData.totalGameTime);
  }
  
  /// <summary>
  /// Returns an empty ScoreData rather than null when there are no runs, unlike
  /// GetMostRecentScoreData.
  /// </summary>
  public ScoreData GetNewestScore() {
    if(scores.Count == 0) {
      return new ScoreData();
    }
    
    return scores[scores.Count - 1];
  }
  
  public ScoreData GetPreviousScore() {
    // Needs at least two runs; otherwise an empty ScoreData is returned.
    if(scores.Count < 2) {
      return new ScoreData();
    }
    
    return scores[scores.Count - 2];
  }
  
  public ScoreData GetMostRecentScoreData() {
    if(scores.Count == 0) {
      return null;
    }
    
    return scores[scores.Count - 1];
  }
  
  public ScoreData GetMostRecentChallengeScoreData() {
    if(challengeScores.Count == 0) {
      return null;
    }
    
    return challengeScores[challengeScores.Count - 1];
  }
  
  /// <summary>
  /// An existing entry is only raised and saved when the level goes up; a missing type gets a new
  /// entry, which is what marks that bonus level as unlocked.
  /// </summary>
  public void SetBonusLevelDatum(LevelType type, int level = 0) {
    foreach(BonusLevelDatum datum in bonusLevelData) {
      if(datum.type == type) {
        if(level > datum.highestLevelReached) {
          datum.highestLevelReached = level;
          Save();
        }
        
        return;
      }
    }
    
    BonusLevelDatum newDatum = new BonusLevelDatum(type, level);
    bonusLevelData.Add(newDatum);
    Save();
  }
  
  public void ClearBonusLevelData() {
    // Replaces the list, which locks every bonus level again because unlocking is judged by the
    // presence of an entry.
    bonusLevelData = new List<BonusLevelDatum>();
    Save();
  }
  
  public int GetHighestLevelByBonusLevelType(LevelType type) {
    foreach(BonusLevelDatum datum in bonusLevelData) {
      if(datum.type == type) {
        return datum.highestLevelReached;
      }
    }
    
    // A type with no entry reports 0.
    return 0;
  }
  
  /// <summary>
  /// A bonus level counts as unlocked as soon as an entry for its type exists, whatever its level.
  /// </summary>
  public bool CheckIfBonusLevelUnlocked(LevelType type) {
    foreach(BonusLevelDatum datum in bonusLevelData) {
      if(datum.type == type) {
        return true;
      }
    }
    
    return false;
  }
  
  public bool CheckIfAllBonusLevelsUnlocked() {
    // Checks four types; Pro is not part of this test.
    LevelType[] bonusTypes = new LevelType[] {LevelType.Flood, LevelType.Acceleration, LevelType.Minefield, LevelType.Reaction};
    
    foreach(LevelType type in bonusTypes) {
      if(!CheckIfBonusLevelUnlocked(type)) {
        return false;
      }
    }
    
    return true;
  }
  
  public bool CheckIfBonusLevelCompleted(LevelType type) {
    foreach(BonusLevelDatum datum in bonusLevelData) {
      if(datum.type == type) {
        // Completed means the stored highest level is at least the configured number of challenge
        // levels.
        return (datum.highestLevelReached >= Settings<ProgressionSettings>.Instance.numChallengeLevels);
      }
    }
    
    return false;
  }
  
  public bool CheckIfAllBonusLevelsCompleted() {
    LevelType[] bonusTypes = new LevelType[] {LevelType.Acceleration, LevelType.Flood, LevelType.Minefield, LevelType.Reaction};
    
    foreach(LevelType bonusType in bonusTypes) {
      if(!CheckIfBonusLevelCompleted(bonusType)) {
        return false;
      }
    }
    
    return true;
  }
  
  public bool GetBonusLevelDatumViewedByType(LevelType type) {
    foreach(BonusLevelDatum datum in bonusLevelData) {
      if(datum.type == type) {
        return datum.alreadyViewed;
      }
    }
    
    // Types with no entry report not viewed.
    return false;
  }
  
  public void SetBonusLevelViewedByType(LevelType type) {
    // Does nothing for a type with no entry, and saves only when the flag actually changes.
    foreach(BonusLevelDatum datum in bonusLevelData) {
      if(datum.type == type) {
        if(!datum.alreadyViewed) {
          datum.alreadyViewed = true;
          Save();
        }
        
        return;
      }
    }
  }
  
  public int GetNumNewBonusLevels() {
    // Unlike the unlocked and completed checks, this count includes Pro, so it ranges from 0 to 5.
    LevelType[] bonusTypes = new LevelType[] {LevelType.Acceleration, LevelType.Flood, LevelType.Minefield, LevelType.Reaction, LevelType.Pro};
    
    int numNewLevels = 0;
    foreach(LevelType type in bonusTypes) {
      if(CheckIfBonusLevelUnlocked(type) && !GetBonusLevelDatumViewedByType(type)) {
        numNewLevels++;
      }
    }
    
    return numNewLevels;
  }

  public bool EarnAchievement(Achievement achievement) {
    AchievementInfo info = GetAchievementInfo(achievement);
    
    // Already earned achievements return false and trigger no notification, platform call or
    // event.
    if(info != null && info.progress >= 1) {
      return false;
    }
    
    if(info == null) {
      info = new AchievementInfo(achievement);
    }
    
    info.progress = 1;
    // A record that never had a maximum gets 1, so it stays consistent with a progress of 1.
    if(info.max == 0) {
      info.max = 1;
    }
    
    InsertOrReplaceAchievementData(info);
    
    recentAchievements.Add(info);

    Settings<GlobalHudSettings>.Instance.ShowAchievementUnlocked(achievement);
    
    
    // The Steam interface is checked for null first, because the stats property reads through it
    // directly.
    if(Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.STEAM && Steamworks.SteamInterface != null) {
      stats.UserAchievementStored += HandleSteamUserAchievementStored;
      stats.UserStatsStored += HandleSteamUserStatsStored;
      stats.SetAchievement(achievement.platformId);
      stats.StoreStats();
    }
    else if(Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER) {
      
    }
    
    // The save comes before the AchievementUnlock event is raised.
    Save();
    Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.AchievementUnlock);
    
    return true;
  }

  void HandleSteamUserStatsStored (ManagedSteam.CallbackStructures.UserStatsStored value)
  {
   
  }

  void HandleSteamUserAchievementStored (ManagedSteam.CallbackStructures.UserAchievementStored value)
  {
    
  }

  /// <summary>
  /// Progress values of 1 or more count as earned and go through EarnAchievement; lower values
  /// update the record without saving.
  /// </summary>
  public void UpdateAchievementProgress(Achievement a, float progress, float max) {
    AchievementInfo info = GetAchievementInfo(a);
    
    if(info == null) {
      info = new AchievementInfo(a);
    }
    
    // An earned achievement is never moved back to partial progress.
    if(info.progress >= 1) {
      return;
    }
    
    if(progress >= 1) {
      EarnAchievement(a);
    }
    else {
      info.progress = progress;
      info.max = max;
      
      InsertOrReplaceAchievementData(info);
      
      if(Settings<LeaderboardSettings>.Instance.currentPlatform == LEADERBOARD_PLATFORM.GAMECENTER) {
        
      }
    }
  }
  
  /// <summary>
  /// Records are matched by guid; unmatched records are appended and earned ones are left
  /// untouched.
  /// </summary>
  private void InsertOrReplaceAchievementData(AchievementInfo info) {
    for(int i=0; i<achievements.Count; i++) {
      if(achievements[i].guid == info.guid) {
        
        if(achievements[i].progress >= 1) {
          // cannot reduce earned achievement.
          return;
        }
        
        achievements[i].progress = info.progress;
        achievements[i].max = info.max;
        return;
      }
    }
    
    achievements.Add(info);
  }
  
  public void ClearRecentAchievements() {
    recentAchievements.Clear();
  }
  
  public AchievementInfo RemoveRandomAchievement() {
    if(achievements.Count == 0) {
      return null;
    }
    
    // Unity's integer Random.Range excludes its upper bound, so the index always falls within the
    // list.
    AchievementInfo achievementToRemove = achievements[UnityEngine.Random.Range(0, achievements.Count)];
    
    achievements.Remove(achievementToRemove);
    
    Save();
    
    return achievementToRemove;
  }

  public AchievementInfo GetAchievementInfo(Achievement achievement) {
    foreach(AchievementInfo info in achievements) {
      if(info.guid == achievement.guid) {
        return info;
      }
    }
    
    return null;
  }
  
  public bool CheckIfAchievementEarned(Achievement achievement) {
    AchievementInfo info = GetAchievementInfo(achievement);
    if(info == null) {
      return false;
    }
    
    // Progress of 1 or more means earned, matching EarnAchievement and GetEarnedAchievementCount.
    return info.progress >= 1;
  }
  
  public int GetEarnedAchievementCount() {
    int earnedAchievements = 0;
    
    foreach(AchievementInfo info in achievements) {
      if(info.progress >= 1) {
        earnedAchievements++;
      }
    }
    
    return earnedAchievements;
  }
  
  public bool AddProduct(Product product) {
    return AddProduct(product, false);
  }
  
  /// <summary>
  /// Grants a product at upgrade level 0 without charging or saving; it stays disabled unless
  /// enabled is true.
  /// </summary>
  public bool AddProduct(Product product, bool enabled) {
    ProductInfo info = GetProductInfo(product);
    if(info != null) {
      // already own product.
      return false;
    }
    
    info = new ProductInfo(product);
    info.SetUpgradeLevel(0);
    info.enabled = enabled;
    
    inventory.Add(info);
    
    return true;
  }
  
  public bool PurchaseProduct(Product product) {
    ProductInfo info = GetProductInfo(product);
    if(info != null) {
      // already own product.
      return false;
    }
    
    // An owned product or a balance below the cost rejects the purchase without changing anything.
    if(balance < product.cost) {
      return false;
    }
    
    balance -= product.cost;
    
    info = new ProductInfo(product);
    info.SetUpgradeLevel(0);
    info.Enable();
    
    inventory.Add(info);
    
    Save();
    
    Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.Purchase);
    
    return true;
  }
  
  public bool PurchaseProductUpgrade(Product product) {
    ProductInfo info = GetProductInfo(product);
    if(info == null) {
      // do not own product.
      return false;
    }
    
    ProductUpgrade upgrade = info.NextUpgrade();
    // A null next upgrade means none are left; the cost check then keeps balance from going below
    // zero.
    if(upgrade == null || balance < upgrade.cost) {
      return false;
    }
    
    balance -= upgrade.cost;
    
    info.Upgrade();
    info.Enable();
    
    Save();
    
    Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.Purchase);
    
    // Raised once the level reaches the product's total upgrade count, e.g. the third upgrade of a
    // three-upgrade product; products with no upgrades never raise it.
    if(info.currentUpgradeLevel >= product.GetTotalUpgradeCount() && product.GetTotalUpgradeCount() >= 1) {
      Settings<AchievementSettings>.Instance.AchievementEvent(AchEventType.MaxUpgrade);
    }
    
    return true;
  }
  
  /// <summary>
  /// Removes and disables the product without refunding any balance.
  /// </summary>
  public bool UnpurchaseProduct(Product product) {
    ProductInfo info = GetProductInfo(product);
    if(info == null) {
      // do not own product.
      return false;
    }
    
    inventory.Remove(info);
    
    info.Disable();
    
    Save();
    
    return true;
  }
  
  public ProductInfo GetProductInfo(Product product) {
    foreach(ProductInfo info in inventory) {
      if(info.guid == product.guid) {
        return info;
      }
    }
    
    return null;
  }
  
  public List<ProductInfo> GetEquippedPowerups() {
    List<ProductInfo> equippedPowerups = new List<ProductInfo>();
    
    foreach(ProductInfo info in inventory) {
      // Only enabled products of the Powerup type count as equipped.
      if(info.product.type == ProductType.Powerup && info.enabled) {
        equippedPowerups.Add(info);
      }
    }
    
    return equippedPowerups;
  }
  
  /// <summary>
  /// Returns the default palette count when no palette product is configured or it is not owned;
  /// otherwise the owned product's integer data is returned as it stands.
  /// </summary>
  public int GetUnlockedPaletteCount() {
    int numDefaultPalettes = Settings<ColorSettings>.Instance.defaultPaletteCount;
    Product paletteProduct = Settings<ProductSettings>.Instance.GetColorPaletteProduct();
    if(paletteProduct == null) {
      Debug.Log("Couldn't find a color palette product.");
      return numDefaultPalettes;
    }
    
    ProductInfo paletteInfo = GetProductInfo(paletteProduct);
    
    if(paletteInfo == null) {
      return numDefaultPalettes;
    }
    
    return paletteInfo.GetData().intValue;
  }
  
  /// <summary>
  /// Both ranks are looked up from lifetimeBalance, not from spendable balance.
  /// </summary>
  public Rank rank { get { return Settings<RankSettings>.Instance.GetRank(lifetimeBalance); } }
  public Rank nextRank { get { return Settings<RankSettings>.Instance.GetNextRank(lifetimeBalance); } }
  
  public bool CheckIfShouldUpdateBalance() {
    return (lastStoreBalance != balance);
  }
  
  public int GetLastStoreBalance() {
    return lastStoreBalance;
  }
  
  public void UpdateLastStoreBalance() {
    lastStoreBalance = balance;
    
    Save();
  }
  
  public void ChangeColorblindnessSetting(COLORBLINDNESS_SETTING newSetting) {
    colorblindnessSetting = newSetting;
    Save();
  }

  Steam steam { get { return Steamworks.SteamInterface; } }
  /// <summary>
  /// Reads through SteamInterface with no null check, so callers test SteamInterface first, as
  /// AddScore and EarnAchievement do.
  /// </summary>
  IStats stats { get { return Steamworks.SteamInterface.Stats; } } 
}

/*
 * Stores a player profile in PlayerPrefs with one key per field, each key prefixed with the
 * profile id so several profiles can coexist. SaveProfile writes the scalar fields, then a count
 * plus indexed entries for inventory, achievements, scores, challenge scores and bonus level data,
 * with scores kept as XML strings; LoadProfile reads the counts back and rebuilds each list. Both
 * methods set currentId before building any key, because PPKey reads it.
 */
using UnityEngine;

using ManiaGauntlet;
using ManiaGauntlet.Upgrade;

public class LocalProfileStorage : IProfileStorage {
    /// <summary>
    /// Id that PPKey puts into every key; assigned at the start of LoadProfile and SaveProfile.
    /// </summary>
    string currentId;
	
	//
	// LOAD LOCALLY
	//

    public PlayerProfile LoadProfile(string id) {
        PlayerProfile profile = new PlayerProfile();
        // Must be set before the first PPKey call; with id "3" the name key becomes PP_3_Name.
        profile.id	 = currentId = id;
        profile.name = PlayerPrefs.GetString(PPKey("Name"));
        profile.balance = PlayerPrefs.GetInt(PPKey("Balance"));
        profile.lifetimeBalance = PlayerPrefs.GetInt(PPKey("LifetimeBalance"));
        profile.lastStoreBalance = PlayerPrefs.GetInt(PPKey("LastStoreBalance"));
        profile.highScore = PlayerPrefs.GetInt(PPKey("HighScore"));
        profile.startLevel = PlayerPrefs.GetInt(PPKey("StartLevel"));
        profile.startTrack = PlayerPrefs.GetInt(PPKey("StartTrack"));
        profile.highestLevelReached = PlayerPrefs.GetInt(PPKey("HighestLevelReached"));
        profile.totalPillsKilled = PlayerPrefs.GetInt(PPKey("TotalPillsKilled"));
        profile.totalColorSwitches = PlayerPrefs.GetInt(PPKey("TotalColorSwitches"));
        profile.totalPowerupsDropped = PlayerPrefs.GetInt(PPKey("TotalPowerupsDropped"));
        profile.flashbangKills = PlayerPrefs.GetInt(PPKey("TotalFlashBangs"));

        // Missing float keys read as 0, so a profile that was never saved loads with zero
        // sensitivity and volumes.
        profile.mouseSensitivity = PlayerPrefs.GetFloat(PPKey("MouseSensitivity"));
        profile.musicVolume = PlayerPrefs.GetFloat(PPKey("MusicVolume"));
        profile.sfxVolume = PlayerPrefs.GetFloat(PPKey("SfxVolume"));
        profile.colorblindnessSetting = (COLORBLINDNESS_SETTING)PlayerPrefs.GetInt(PPKey("Colorblindness"));
        // Tutorial is stored inverted, 0 meaning show, so a missing key (read as 0) loads as true.
        profile.showTutorial = PlayerPrefs.GetInt(PPKey("Tutorial")) == 0;
        profile.vsync = PlayerPrefs.GetInt(PPKey("Vsync"));
        profile.totalScores = PlayerPrefs.GetInt(PPKey("TotalScores"));
        
        // 1 means on, so a missing key loads as false.
        profile.isQuickTransitionMode = (PlayerPrefs.GetInt(PPKey("IsQuickTransitionMode")) == 1);
        
        // Stored inverted like Tutorial: a missing key or 0 loads as true.
        profile.showVideoPanels = (PlayerPrefs.GetInt(PPKey("ShowVideoPanels")) == 0);

        // Counts written by SaveProfile; a missing count reads 0 and its loop loads nothing.
        int inventoryCount = PlayerPrefs.GetInt(PPKey("InventoryCount"));
        int achievementCount = PlayerPrefs.GetInt(PPKey("AchievementCount"));
        int scoreCount = PlayerPrefs.GetInt(PPKey("ScoreCount"));
        int challengeScoreCount = PlayerPrefs.GetInt(PPKey("ChallengeScoreCount"));
        int bonusScoreCount = PlayerPrefs.GetInt(PPKey("BonusLevelDataCount"));

        
        // Emptied first so the loaded lists hold only stored entries, whatever the constructor put
        // in them.
        profile.inventory.Clear();
        profile.achievements.Clear();
        profile.scores.Clear();
        profile.challengeScores.Clear();
        profile.bonusLevelData.Clear();

        for (int i = 0; i < inventoryCount; i++) {
            string p_id = PlayerPrefs.GetString(PPKey("Product" + i));

            // make sure this profile product still exists
            Product product = Settings<ProductSettings>.Instance.GetProductByGuid(p_id);
            // Products no longer defined in the settings are skipped, so the inventory can come
            // back shorter than InventoryCount; the next save rewrites the indexes without gaps.
            if (product == null)
                continue;

            // The stored upgrade level is capped at the product's total upgrade count below, e.g.
            // a stored 5 with 3 upgrades loads as 3.
            ProductInfo pInfo = new ProductInfo(product);

            //SEPERATED CHECK HERE INCASE WE LOST PRODUCTS
            pInfo.SetUpgradeLevel(Mathf.Min(Settings<ProductSettings>.Instance.GetProductByGuid(p_id).GetTotalUpgradeCount(), PlayerPrefs.GetInt(PPKey("ProductUpgradeLevel" + i))));
            // Only a stored 1 loads as enabled.
            pInfo.enabled = PlayerPrefs.GetInt(PPKey("ProductEnabled" + i)) == 1;
            profile.inventory.Add(pInfo);
        }

        for (int i = 0; i < achievementCount; i++) {
            string a_id = PlayerPrefs.GetString(PPKey("Achievement" + i));
            Achievement defaultAchievement = Settings<AchievementSettings>.Instance.GetAchievementByGuid(a_id);

            // Progress and max overwrite whatever the AchievementInfo constructor set, read from
            // the keys that share index i.
            AchievementInfo aInfo = new AchievementInfo(defaultAchievement);
            aInfo.progress = PlayerPrefs.GetFloat(PPKey("AchievementProgress" + i));
            aInfo.max = PlayerPrefs.GetFloat(PPKey("AchievementMax" + i));
            profile.achievements.Add(aInfo);
        }

        // load high score
        string hs = PlayerPrefs.GetString(PPKey("BestScore"));
        // Best and lifetime scores are one XML string each, parsed by ScoreData.FromXmlString.
        profile.bestScoreData = ScoreData.FromXmlString(hs);

        // load lifetime score
        profile.lifetimeScoreData = ScoreData.FromXmlString(PlayerPrefs.GetString(PPKey("LifeScore")));

        // load scores
        for (int i = 0; i < scoreCount; i++) {
            string score = PlayerPrefs.GetString(PPKey("Score" + i));
            // Entries keep their saved order, because index i maps to key Score+i.
            profile.scores.Add(ScoreData.FromXmlString(score));
        }

        // load challenge scores
        for (int i = 0; i < challengeScoreCount; i++) {
            string challengeScore = PlayerPrefs.GetString(PPKey("ChallengeScore" + i));
            profile.challengeScores.Add(ScoreData.FromXmlString(challengeScore));
        }

        // load bonus level data
        for (int i = 0; i < bonusScoreCount; ++i) {
            string bonusData = PlayerPrefs.GetString(PPKey("BonusLevelData" + i));
            profile.bonusLevelData.Add(BonusLevelDatum.FromXmlString(bonusData));
        }
        
        return profile;
    }

    /// <summary>
    /// Overwrites the key of every field and stores each list as a count plus indexed keys; entries
    /// beyond a shrunk count stay in PlayerPrefs but are never read, since loading stops at the
    /// count.
    /// </summary>
    public bool SaveProfile(PlayerProfile profile) {
        currentId = profile.id;
        PlayerPrefs.SetString(PPKey("Name"), profile.name);
        PlayerPrefs.SetInt(PPKey("Balance"), profile.balance);
        PlayerPrefs.SetInt(PPKey("LifetimeBalance"), profile.lifetimeBalance);
        PlayerPrefs.SetInt(PPKey("LastStoreBalance"), profile.lastStoreBalance);
        // These counts tell LoadProfile how many indexed keys to read.
        PlayerPrefs.SetInt(PPKey("InventoryCount"), profile.inventory.Count);
        PlayerPrefs.SetInt(PPKey("AchievementCount"), profile.achievements.Count);
        PlayerPrefs.SetInt(PPKey("ScoreCount"), profile.scores.Count);
        PlayerPrefs.SetInt(PPKey("ChallengeScoreCount"), profile.challengeScores.Count);
        PlayerPrefs.SetInt(PPKey("BonusLevelDataCount"), profile.bonusLevelData.Count);
        PlayerPrefs.SetInt(PPKey("StartLevel"), profile.startLevel);
        PlayerPrefs.SetInt(PPKey("StartTrack"), profile.startTrack);
        PlayerPrefs.SetInt(PPKey("HighestLevelReached"), profile.highestLevelReached);
        PlayerPrefs.SetInt(PPKey("TotalPillsKilled"), profile.totalPillsKilled);
        PlayerPrefs.SetInt(PPKey("TotalColorSwitches"), profile.totalColorSwitches);
        PlayerPrefs.SetInt(PPKey("TotalPowerupsDropped"), profile.totalPowerupsDropped);
        PlayerPrefs.SetInt(PPKey("TotalFlashBangs"), profile.flashbangKills);

        PlayerPrefs.SetFloat(PPKey("MouseSensitivity"), profile.mouseSensitivity);
        PlayerPrefs.SetFloat(PPKey("MusicVolume"), profile.musicVolume);
        PlayerPrefs.SetFloat(PPKey("SfxVolume"), profile.sfxVolume);
        PlayerPrefs.SetInt(PPKey("Colorblindness"), (int)profile.colorblindnessSetting);
        // Written in the inverted form LoadProfile expects: showTutorial true becomes 0.
        PlayerPrefs.SetInt(PPKey("Tutorial"), profile.showTutorial ? 0 : 1);
        PlayerPrefs.SetInt(PPKey("Vsync"), profile.vsync);

        PlayerPrefs.SetInt(PPKey("TotalScores"), profile.totalScores);
        
        PlayerPrefs.SetInt(PPKey("IsQuickTransitionMode"), profile.isQuickTransitionMode ? 1 : 0);

        PlayerPrefs.SetInt(PPKey("ShowVideoPanels"), profile.showVideoPanels ? 0 : 1);

        for (int i = 0; i < profile.inventory.Count; i++) {
            // Index i ties the product's guid, upgrade level and enabled flag keys together.
            PlayerPrefs.SetString(PPKey("Product" + i), profile.inventory[i].guid);
            PlayerPrefs.SetInt(PPKey("ProductUpgradeLevel" + i), profile.inventory[i].currentUpgradeLevel);
            PlayerPrefs.SetInt(PPKey("ProductEnabled" + i), profile.inventory[i].enabled ? 1 : 0);
        }

        for (int i = 0; i < profile.achievements.Count; i++) {
            PlayerPrefs.SetString(PPKey("Achievement" + i), profile.achievements[i].guid);
            PlayerPrefs.SetFloat(PPKey("AchievementProgress" + i), profile.achievements[i].progress);
            PlayerPrefs.SetFloat(PPKey("AchievementMax" + i), profile.achievements[i].max);
        }

        // save high score
        PlayerPrefs.SetString(PPKey("BestScore"), profile.bestScoreData.ToXmlString());
        
        // save lifetime
        PlayerPrefs.SetString(PPKey("LifeScore"), profile.lifetimeScoreData.ToXmlString());

        // save scores
        for (int i = 0; i < profile.scores.Count; i++)
            PlayerPrefs.SetString(PPKey("Score" + i), profile.scores[i].ToXmlString());

        // save challenge scores
        for (int i = 0; i < profile.challengeScores.Count; i++)
            PlayerPrefs.SetString(PPKey("ChallengeScore" + i), profile.challengeScores[i].ToXmlString());

        // save bonus data
        for (int i = 0; i < profile.bonusLevelData.Count; i++)
            PlayerPrefs.SetString(PPKey("BonusLevelData" + i), profile.bonusLevelData[i].ToXmlString());

        // Writes the preferences to disk; true is returned whenever the method gets this far.
        PlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Builds keys as PP_{id}_{name}, e.g. id 2 and Balance gives PP_2_Balance, so currentId must
    /// already be set.
    /// </summary>
    private string PPKey(string varName) {
        return string.Format("PP_{0}_{1}", currentId, varName);
    }
}

/*
 * Turns pattern prefabs into enemies and awards a rainbow bonus once every pill of a tracked
 * pattern is killed. SwapTablets spawns one enemy per spawn point through GameManager. When
 * tracking is on, it tags each pill with the current pattern id and records how many pills were
 * created. PatternIdKill counts kills against that id, and TabletPatternKilled gives the bonus
 * when the count reaches the total. StartGame has to run before any tracking, because it creates
 * the dictionaries and resets the ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatternManager : MonoBehaviour
{
	public GameManager game;
	public bool useRandomPool = true;
	public int[] spawnOffsets;
	public LocalSpawnIndicator indicator;
	public Pattern[] patterns;
	public GameObject rainbowPrefab;
	public Pattern[] spawnPatterns;
	public float spawnTime = 1;
	
	private int _spawnColor = -1;
	public Pattern[] comboPatterns;
	private ulong _patternId;
	private Dictionary<ulong, int> _tabletsPerPattern;
	private Dictionary<ulong, int> _tabletsDestroyedPerPattern;
	
	public void StartGame()
	{
		// Ids restart at 0 each game, so clearing both dictionaries is needed or the Add calls in
		// SwapTablets would hit duplicate keys.
		_patternId = 0;
		if (_tabletsPerPattern == null)
		{
			_tabletsPerPattern = new Dictionary<ulong, int>();
			_tabletsDestroyedPerPattern = new Dictionary<ulong, int>();
		}
		_tabletsPerPattern.Clear();
		_tabletsDestroyedPerPattern.Clear();
	}

	public void StopGame()
	{
		
	}
	
	public void SpawnPattern()
	{
		SpawnPattern(patterns[0]);
	}


	public void SpawnComboPattern(int comboId)
	{
		SpawnPattern(comboPatterns[comboId]);
	}
	
	/// <summary>
	/// Searches patterns, then spawnPatterns, and returns the first match by name. Otherwise it
	/// logs an error and returns null.
	/// </summary>
	private Pattern GetPattern(string name)
	{
		foreach(Pattern p in patterns)
		{
			if(p != null && p.name == name)
			{
				return p;
			}
		}
		
		foreach(Pattern p in spawnPatterns)
		{
			if(p != null && p.name == name)
			{
				return p;
			}
		}
		
		Debug.LogError("NO PATTERN WITH THE NAME " + name + "FOUND");
		return null;
	}
	
	
	private IEnumerator SpawnPatternIn(Pattern p, float time)
	{
		yield return new WaitForSeconds(time);
		
		SpawnPattern(p);
	}
	
	public void SpawnPattern( Pattern p)
	{
		Debug.Log("Temporarily disabled.");
	}
	
	private void SpawnPattern( Pattern p, int colorOverride )
	{
		Debug.Log("Temporarily disabled.");
	}

	public void SwapTablets( Pattern p, bool shouldKillInABit = false, bool shouldTrackPattern = false)
	{
	
	
		if(p == null || p.spawns == null || p.spawns.Count == 0)
		{
			return;
		}
	
		int tabletsCreatedInPattern = 0;
		for(int i = 0; i < p.spawns.Count; i ++)
		{
			// -1 picks a random entry of spawnOffsets. Any other value indexes it directly, so
			// colour 1 maps to spawnOffsets[1].
			int colorId = p.colors[i];
			
			if(colorId == -1)
			{
				colorId = spawnOffsets[Random.Range(0, spawnOffsets.Length)];
			}
			else
			{
				colorId = spawnOffsets[colorId];
			}
		
			GameObject go = GetComponent<GameManager>().SpawnNewEnemy(colorId, p.spawns[i].position, p.inheritedVelocities[i], true);
			// Pills that could not be spawned are skipped and not counted, so the tracked total
			// matches the pills that exist.
			if (go == null)
			{
				continue;
			}
			go.rigidbody.velocity = p.vectors[i];
			// Associate the pill with this pattern
			if (shouldTrackPattern)
			{
				go.GetComponent<Enemy>().SetPatternId(_patternId);
			}
			tabletsCreatedInPattern++;
			
			go.SetActive(true);
		}
		if (shouldTrackPattern)
		{
			// Each tracked call uses a fresh id and then advances it.
			_tabletsPerPattern.Add(_patternId, tabletsCreatedInPattern);
			_tabletsDestroyedPerPattern.Add(_patternId, 0);
			_patternId++;
		}

		// The pattern object is removed once its spawns have become enemies.
		Destroy(p.gameObject);
	}
	
	// Sometimes we don't want pills to be destroyed on a pillkill so pillpatterns are now
	// tracked and destruction created on pattern destroyed.
	public void PatternIdKill (ulong id, Vector3 pos)
	{
		// The id must have been registered by a tracked SwapTablets. For a 5-pill pattern, the
		// fifth reported kill triggers the bonus.
		_tabletsDestroyedPerPattern[id]++;
		if (_tabletsDestroyedPerPattern[id] >= _tabletsPerPattern[id])
		{
			TabletPatternKilled(pos);
		}

	}

	private void TabletPatternKilled(Vector3 pos)
	{
		game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PatternKill);
		game.scoreManager.ReportRainbowBonus();
		
		Instantiate(rainbowPrefab);
		Settings<SfxSettings>.Instance.PlaySound("Rainbow");
		
		// While a stat display is showing, the bonus is queued as a stat line. Otherwise, or with
		// no display, the points are added now.
		if (FindObjectOfType(typeof(LevelStatDisplay)) != null)
		{
			LevelStatInfo statInfo = new LevelStatInfo(Settings<GameplaySettings>.Instance.rainbowClearLabel, Settings<GameplaySettings>.Instance.rainbowClearBonus);
			LevelStatDisplay statDisplay = FindObjectOfType(typeof(LevelStatDisplay)) as LevelStatDisplay;
			if (statDisplay.showingStats)
			{
				statDisplay.stats.Add(statInfo);
			}
			else
			{
				game.scoreManager.ReportPointGain(Settings<GameplaySettings>.Instance.rainbowClearBonus);
			}	
		}
		else
		{
			game.scoreManager.ReportPointGain(Settings<GameplaySettings>.Instance.rainbowClearBonus);
		}
	}

}

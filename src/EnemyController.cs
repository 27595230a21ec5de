/*
 * Keeps a pool of inactive enemy GameObjects for each prefab index and reactivates them as spawned
 * enemies with a position, velocity and torque. Start fills every pool, and Update then adds one
 * instance per pool per frame until the pool reaches its target size. Every spawn goes through
 * SpawnNewEnemy(color, position, velocity, override). That method checks caps, takes the next
 * inactive pooled instance round-robin and records non-anti-powerups in _livingEnemies; EnemyDied
 * removes them again. Queries and bulk destroys read the active children of enemyContainer, and
 * scaling eases the localScale of every pooled instance over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnemyController : MonoBehaviour {
	public GameManager game;
	public Transform enemyContainer;
	public GameObject[] enemyPrefabs;
	public LevelEndSpawnPatterns levelEndSpawnPatterns;
	public BoxCollider topEmitter;
	public Vector3 initialSpawnPosition = Vector3.left*2000f;
	/// <summary>
	/// Size each pool starts with in Start.
	/// </summary>
	public int initialSpawnCountPerArray;
	/// <summary>
	/// Target pool size for Update's growth, one instance per frame. For example, with 5 initial
	/// instances the pool reaches 20 after 15 frames. SpawnNewEnemy can still grow a pool beyond
	/// this when every instance is active.
	/// </summary>
	public int enemyInstancesPerColor = 20;
	
	/// <summary>
	/// Prefab index and pool key that SpawnNewEnemy checks against the tablet cap.
	/// CreateAdditionalEnemyInstances gives tablet mass to every index at or above this one.
	/// </summary>
	public int tabletIndex = 2;
	/// <summary>
	/// Prefab index that SpawnNewEnemy checks against the anti-powerup cap and the special-gameplay
	/// rule.
	/// </summary>
	public int antiPowerupIndex = 3;
	public int finaleFireworkIndex = 4;

	/// <summary>
	/// World y limits. An enemy counts as on screen only when it is strictly between them, and as
	/// off screen when it is strictly above topBound.
	/// </summary>
	public Transform topBound;
	public Transform bottomBound;

	// local vars ----

	Dictionary<int, ArrayList> _enemyInstances;
	/// <summary>
	/// Per pool, the next slot SpawnNewEnemy tries. It wraps back to 0 at the pool size.
	/// </summary>
	Dictionary<int, int> _enemyInstanceIndices;
	/// <summary>
	/// Spawned enemies not yet reported through EnemyDied. Anti-powerups are never added, so the
	/// pill and tablet counts leave them out.
	/// </summary>
	List<Enemy> _livingEnemies = new List<Enemy>();
	VisManager __visManager;
	ParticleSystemManager __particleManager;
	/// <summary>
	/// Scale reached by the last completed ScaleOverTime, and the starting point of the next ease.
	/// </summary>
	Vector3 _lastScale = Vector3.one;

//getters

	int _totalLevels {
		get { return game.totalLevels; }
	}
	int _currentLevel {
		get { return game.currentLevel; }
	}
	float _pillForce {
		get { return game.pillForce; }
	}
	/// <summary>
	/// The caps are floats and are compared against int counts.
	/// </summary>
	float _numPillsAllowed {
		get { return game.numPills; }
	}
	float _numTabletsAllowed {
		get { return game.numTablets; }
	}
	float _numAntiPowerupsAllowed {
		get { return game.numAntiPowerups; }
	}
	float _bombProbability {
		get { return game.bombProbability; }
	}
	float _levelEndTabletSpeed {
		get { return Settings<GameplaySettings>.Instance.levelEndTabletSpeed; }
	}
	LevelController _levels {
		get { return game.levels; }
	}
	GameGUIManager _guiManager {
		get { return game.guiManager; }
	}
	PatternManager _patternManager {
		get { return game.patternManager; }
	}
	GameSettings _gameSettings {
		get { return GameSettings.getSettings(); }
	}
	GameplaySettings _gameplaySettings {
		get { return game.gameplaySettings; }
	}
	ProgressionSettings _progressionSettings {
		get { return game.progressionSettings; }
	}
	VisManager _visManager {
		get {
			// Cached only when a VisManager is found, so calls keep searching the scene while none
			// exists.
			if (__visManager == null)
			{
				VisManager found = (VisManager)FindObjectOfType(typeof(VisManager));
				if (found != null)
					__visManager = found;
			}
			return __visManager;
		}
	}
	ParticleSystemManager _particleManager {
		get {
			if (__particleManager == null)
			{
				// Takes the first enabled ParticleSystemManager on this GameObject. If none is
				// enabled, the field stays null and the next call searches again.
				foreach (ParticleSystemManager cur in gameObject.GetComponents<ParticleSystemManager>())
				{
					if (cur.enabled) {
						__particleManager = cur;
						break;
					}
				}
			}
			return __particleManager;
		}
	}

	/// <summary>
	/// Pools exist only after Start. Before that, SpawnNewEnemy, DeactivateEnemies and
	/// SetEnemyScales would index a null dictionary.
	/// </summary>
	void Start () {
		CreateEnemyInstances();
	}
	
	void Update () {
		CreateAdditionalEnemyInstances();
	}

	/// <summary>
	/// The instance is created inactive under enemyContainer, so GetAllEnemies does not see it
	/// until it is spawned.
	/// </summary>
	GameObject CreateEnemyInstance(GameObject prefab) {
		GameObject instance = Instantiate(prefab, initialSpawnPosition, Quaternion.identity) as GameObject;
		Enemy enemy = instance.GetComponent<Enemy>();
		enemy.SetManager(game);
		enemy.AttachVisualizer(_visManager);
		CheckEffectsSettings(instance, enemy.isTablet);
		instance.transform.parent = enemyContainer;
		instance.SetActive(false);
		return instance;
	}

	ArrayList PopulateEnemyArray(GameObject prefab) {
		ArrayList instances = new ArrayList();
		for (int i=0; i<initialSpawnCountPerArray; i++) {
			GameObject instance = CreateEnemyInstance(prefab);
			instances.Add(instance);
		}
		return instances;
	}

	void CreateEnemyInstances () {
		_enemyInstances = new Dictionary<int, ArrayList>();
		_enemyInstanceIndices = new Dictionary<int, int>();
		for (int i=0; i < enemyPrefabs.Length; i++) {
			ArrayList enemyArray = PopulateEnemyArray(enemyPrefabs[i]);
			_enemyInstances.Add(i, enemyArray);
			_enemyInstanceIndices.Add(i, 0);
		}
	}
	
	/// <summary>
	/// Does nothing until Start has built the pools. It adds at most one instance per pool per
	/// call, attaching the visualizer only when one exists.
	/// </summary>
	void CreateAdditionalEnemyInstances() {
		if (_enemyInstances == null) {
			return;
		}
		for (int i=0; i < enemyPrefabs.Length; i++) {
			// Indexing by i relies on CreateEnemyInstances having added keys 0 to
			// enemyPrefabs.Length-1.
			if (_enemyInstances[i].Count >= enemyInstancesPerColor) {
				continue;
			}
			GameObject instance = Instantiate(enemyPrefabs[i], Vector3.left*2000f, Quaternion.identity) as GameObject;
			instance.transform.parent = enemyContainer;
			CheckEffectsSettings(instance, i >= tabletIndex);
			Enemy enemy = instance.GetComponent<Enemy>();
			enemy.SetManager(game);
			if (_visManager != null) 
				enemy.AttachVisualizer(_visManager);
			instance.SetActive(false);
			_enemyInstances[i].Add(instance);
		}
	}

	/// <summary>
	/// Applies the GameSettings physics values to the rigidbody and hands the same values to
	/// TriggerFragFx. Tablets get tabletMass and everything else gets pillMass.
	/// </summary>
	void CheckEffectsSettings (GameObject obj, bool tablet) {
		GameSettings gs = _gameSettings;
		Rigidbody rb = obj.rigidbody;
		rb.useGravity = gs.pillsUseGravity;
		rb.mass = tablet ? gs.tabletMass : gs.pillMass;
		rb.drag = gs.pillDrag;
		rb.angularDrag = gs.pillAngularDrag;
		TriggerFragFx fx = obj.GetComponent<TriggerFragFx>();
		fx.SetRigidbodyInfo(gs.pillsUseGravity, tablet ? gs.tabletMass : gs.pillMass, gs.pillDrag, gs.pillAngularDrag);
	}

	/// <summary>
	/// The tablet overloads fix the color to tabletIndex. The forms without a position use a random
	/// point in the emitter.
	/// </summary>
	public GameObject SpawnNewTablet() { return SpawnNewEnemy(tabletIndex, false); }
	public GameObject SpawnNewTablet(Vector3 pos, bool overrideMax = false) { return SpawnNewEnemy(tabletIndex, pos, Vector3.zero, overrideMax); }
	public GameObject SpawnNewTablet(Vector3 pos, Vector3 velocity, bool overrideMax = false) { return SpawnNewEnemy(tabletIndex, pos, velocity, overrideMax); }
	public GameObject SpawnNewTablet(bool overrideMax) { return SpawnNewEnemy(tabletIndex, overrideMax); }
	public GameObject SpawnNewTablet(bool overrideMax, Vector3 position, Vector3 direction) { return SpawnNewEnemy(tabletIndex, position, direction, overrideMax); }
	public GameObject SpawnNewAntiPowerup() { return SpawnNewEnemy(antiPowerupIndex, false); }

	public GameObject SpawnNewEnemy() {
		// The int form of Random.Range excludes its maximum, so numColors 3 yields 0, 1 or 2.
		int color = Random.Range(0, _gameSettings.numColors);
		return SpawnNewEnemy(color, false);
	}

	public GameObject SpawnNewEnemy(int color, bool overrideMax = false) {
		// Picks a point in the emitter box from its low corner, with height limited to min(1,
		// pillForce) of the box. Subtracting half the size centres it before TransformPoint. For
		// example, size (10,4,2) with pillForce 0.5 gives local x in [-5,5), y in [-2,0) and z of
		// -1.
		float randomX = Random.value * topEmitter.size.x;
		float randomY = Random.value * (topEmitter.size.y * Mathf.Min(1f, _pillForce));
		float sizeZ = 0f;
		
		Vector3 position = new Vector3(randomX, randomY, sizeZ);
		position = topEmitter.transform.TransformPoint(position-topEmitter.size/2f);
		
		// Drift is ±pillForce/100 sideways and pillForce/100 downward. For example, pillForce 200
		// gives x in [-2,2] and y of -2.
		Vector3 velocity = new Vector3(Random.Range(-_pillForce/100f, _pillForce/100f), _pillForce/-100f, 0f);

		return SpawnNewEnemy(color, position, velocity, overrideMax);
	}

	/// <summary>
	/// Unless the override is set, returns null when the cap for the color's category is reached.
	/// Outside challenge mode, anti-powerups also require allowSpecialGameplay. Every other color
	/// counts against the pill cap.
	/// </summary>
	public GameObject SpawnNewEnemy(int color, Vector3 position, Vector3 velocity, bool overrideMaxPills = false) {
		// check to see if the types of things are allowed to be spawned
		if (!overrideMaxPills) {
			if (color == tabletIndex) {
				if (CheckIfTabletsMaxed())
					return null;
			} else if (color == antiPowerupIndex) {
				if (!this.game.CheckIfChallengeMode()) {
					if (CheckIfAntiPowerupsMaxed() || !_progressionSettings.allowSpecialGameplay) {
						return null;
					}
				} else {
					if (CheckIfAntiPowerupsMaxed()) {
						return null;
					}
				}
			} else if (CheckIfPillsMaxed()) {
				return null;
			}
		}
		
		// Takes the current slot and advances the index, wrapping to 0, before checking whether
		// that slot is free.
		GameObject instance = _enemyInstances[color][_enemyInstanceIndices[color]] as GameObject;
		if (instance == null) {
			Debug.Log("ENEMY INDEX " + _enemyInstanceIndices[color] + " FOR COLOR " + color + " IS NULL.");
		}
		_enemyInstanceIndices[color]++;
		if (_enemyInstanceIndices[color] >= _enemyInstances[color].Count) {
			_enemyInstanceIndices[color] = 0;
		}

		// Scans forward from the slot after the first pick. For example, with 3 slots all active
		// and the index at 0: the scan takes slot0 and sets startPos to 1, then visits slots 1, 2
		// and 0. When the index returns to 1, a new instance is appended as slot 3 and used.
		int startPos = _enemyInstanceIndices[color];
		while (instance.activeSelf) {
			instance = _enemyInstances[color][_enemyInstanceIndices[color]] as GameObject;
			_enemyInstanceIndices[color]++;
			if (_enemyInstanceIndices[color] >= _enemyInstances[color].Count) {
				_enemyInstanceIndices[color] = 0;
			}
			if (_enemyInstanceIndices[color] == startPos) {
				GameObject newInstance = CreateEnemyInstance(enemyPrefabs[color]);
				_enemyInstances[color].Add(newInstance);
				instance = newInstance;
				break;
			}
		}
		// Anti-powerups get their managers but stay out of _livingEnemies. Others are added there,
		// so they count toward caps until EnemyDied.
		Enemy enemy = instance.GetComponent<Enemy>();
		if (enemy.isAntiPowerup) {
			instance.GetComponent<Powerup>().SetManagers( game.powerups, game);
		} else {
			_livingEnemies.Add(enemy);
		}
		if (enemy.killsPeople) {
			// Becomes explody with chance bombProbability; for example, 0.1 gives 10%.
			enemy.SetExplody(Random.Range(0f, 1f) < _bombProbability);
		}
		instance.SetActive(true);
		instance.renderer.enabled = true;
		instance.transform.position = position;
		instance.rigidbody.velocity = velocity;
		// Random spin about x within ±pillForce·sideForceMax and about z within ±pillForce.
		instance.rigidbody.AddTorque(Vector3.left * Random.Range(-_pillForce * _gameSettings.sideForceMax, _pillForce * _gameSettings.sideForceMax)
							 + Vector3.forward * Random.Range(-_pillForce, _pillForce));
		// Registers each transform with the particle manager at most once, tagged with its color.
		if (_particleManager != null && _particleManager.enabled && !_particleManager.TransformInEmitList(instance.transform)) {
			_particleManager.AddTransformToEmitList(instance.transform, color);
		}
		return instance;
	}

	/// <summary>
	/// Ignores the tablet cap, which skips the early null returns. Tablets are spread ±2 on x and
	/// pulled 1.5 toward -z, and each gets the fountain gravity.
	/// </summary>
	public void SpawnTabletFountain(Vector3 position, Vector3 direction) {
		for (int i=0; i<Settings<GameplaySettings>.Instance.tabletsInAFountain; i++) {
			GameObject tablet = SpawnNewTablet(true, position + new Vector3(Random.Range(-1f, 1f) * 2f, 0f, -1.5f), direction);
			tablet.AddComponent<TemporaryRigidbodyGravity>();
			tablet.GetComponent<TemporaryRigidbodyGravity>().gravity = Settings<GameplaySettings>.Instance.tabletFountainGravity;
		}
	}

	public void SpawnLevelEndTablets() {
		Vector3 origin = this._guiManager.levelIndicator.transform.position;
		List<Vector3> pattern = this.levelEndSpawnPatterns.GetRandomSpawnPattern();
		SpawnTabletPattern(origin, pattern);
	}

	/// <summary>
	/// Flattens the origin to this controller's z and builds one spawn point per offset, 1.5 toward
	/// -z, each moving down at levelEndTabletSpeed. The points are handed to the PatternManager
	/// with the cap overridden. Only the template transform is destroyed here.
	/// </summary>
	void SpawnTabletPattern(Vector3 origin, List<Vector3> positions) {
		Pattern pattern = new GameObject().AddComponent<Pattern>();
		origin = new Vector3(origin.x, origin.y, transform.position.z);
		Transform tempForPattern = new GameObject("TempTransform").transform;
		Vector3 finalOffset = Vector3.forward * -1.5f;
		foreach (Vector3 position in positions) {
			Transform t = Parenter.InstantiateAndParent(tempForPattern, origin + position + finalOffset, Quaternion.identity, transform, "TempForPattern");
			Vector3 vel = Vector3.down * this._levelEndTabletSpeed;
			pattern.AddSpawn(t, vel, Vector3.zero);
		}
		bool overrideMax = true, clearFlag = true;
		this._patternManager.SwapTablets(pattern, overrideMax, clearFlag);
		Destroy(tempForPattern.gameObject);
	}

	public void SpawnTabletFirework(Transform t) {
		// Spreads tablets evenly around t; for example, a count of 6 gives 60° steps. Each tablet
		// starts 3 units along t.right and flies back toward t at 30–50. Rotating t about z moves
		// the next origin, and it also changes the caller's transform.
		float spawnAngle = 360f/_gameplaySettings.unusedPowerupTabletCount;
		for (int i=0; i<_gameplaySettings.unusedPowerupTabletCount; i++) {
			Vector3 origin = t.position + t.right * 3f;
			Vector3 direction = (t.position-origin).normalized * Random.Range(30f, 50f);
			SpawnNewTablet(origin, direction, true);
			t.rotation = Quaternion.AngleAxis(spawnAngle, Vector3.forward) * t.rotation;
		}
	}

	/// <summary>
	/// Counts non-tablets among _livingEnemies, the figure compared with the pill cap.
	/// </summary>
	int GetCurrentPillCount() {
		int count = 0;
		foreach (Enemy cur in _livingEnemies) {
			if (!cur.isTablet)
				count++;
		}
		return count;
	}

	int GetCurrentTabletCount() {
		int count = 0;
		foreach (Enemy cur in _livingEnemies) {
			if (cur.isTablet)
				count++;
		}
		return count;
	}

	/// <summary>
	/// Anti-powerups are not in _livingEnemies, so they are counted from the active children of the
	/// container instead.
	/// </summary>
	int GetCurrentAntiPowerupCount() {
		int count = 0;
		foreach (Enemy cur in GetAllEnemies()) {
			if (cur.isAntiPowerup)
				count++;
		}
		return count;
	}

	bool CheckIfPillsMaxed() { return GetCurrentPillCount() >= _numPillsAllowed; }
	bool CheckIfTabletsMaxed() { return GetCurrentTabletCount() >= _numTabletsAllowed; }
	bool CheckIfAntiPowerupsMaxed() { return GetCurrentAntiPowerupCount() >= _numAntiPowerupsAllowed; }

	/// <summary>
	/// Gives every KillEnemyAfterTime in the scene a delay equal to the total reprieve time
	/// multiplied by tabletExistTimeModifier.
	/// </summary>
	public void KillEnemiesAfterTime() {
		object[] killComponents = FindObjectsOfType(typeof(KillEnemyAfterTime));
		foreach (KillEnemyAfterTime comp in killComponents) {
			comp.KillInABit(_levels.GetTotalReprieveTime() * _gameplaySettings.tabletExistTimeModifier);
		}
	}

	/// <summary>
	/// Deactivates every pooled instance without clearing _livingEnemies.
	/// </summary>
	public void DeactivateEnemies() {
		for (int i=0; i < _enemyInstances.Count; i++) {
			foreach (GameObject enemy in _enemyInstances[i]) {
				enemy.SetActive(false);
			}
		}
	}

	public List<Enemy> GetAllEnemies() {
		// GetComponentsInChildren leaves out inactive objects by default, so only spawned enemies
		// are returned.
		Enemy[] children = enemyContainer.GetComponentsInChildren<Enemy>();
		List<Enemy> returnVal = new List<Enemy>();
		foreach (Enemy cur in children) {
			returnVal.Add(cur);
		}
		return returnVal;
	}

	public List<Enemy> GetAllOnScreenPills() {
		Enemy[] children = enemyContainer.GetComponentsInChildren<Enemy>();
		List<Enemy> returnVal = new List<Enemy>();
		if (children.Length == 0) {
			return returnVal;
		}
		// Insertion sort by ascending y. For example, heights 5, 2, 8 give [2, 5, 8]. An equal
		// height goes after the enemies already in the list.
		bool sorted = false;
		foreach (Enemy curEnemy in children) {
			sorted = false;
			if (curEnemy.transform.position.y < topBound.position.y) {
				if (curEnemy.transform.position.y > bottomBound.position.y) {
					// loop through existing list and sort these objects in order of height, bottom to top
					for (int i=0; i<returnVal.Count; i++) {
						if (curEnemy.transform.position.y < returnVal[i].transform.position.y) {
							returnVal.Insert(i, curEnemy);
							sorted = true;
							break;
						}
					}
					if (!sorted)
						returnVal.Add(curEnemy);
				}
			}
		}
		return returnVal;
	}

	public List<Enemy> GetAllOffScreenPills() {
		Enemy[] children = enemyContainer.GetComponentsInChildren<Enemy>();
		List<Enemy> returnVal = new List<Enemy>();
		foreach (Enemy curEnemy in children) {
			if (curEnemy.transform.position.y > topBound.position.y) {
				returnVal.Add(curEnemy);
			}
		}
		return returnVal;
	}

	public void DestroyAllEnemies (bool isColorful) {		
		// Limits reprieve destroys to 8^(quality+1): 8 at quality 0 and 512 at quality 2. The loop
		// always takes element 0, so it advances only if DestroyForReprieve removes that enemy
		// from the list; the count limit ends it either way.
		for (int i = (int) System.Math.Pow(8d, QualitySettings.GetQualityLevel()+1d); _livingEnemies.Count > 0 && i > 0; i--) {
			_livingEnemies[0].DestroyForReprieve(isColorful);
		}
		// This loop ends only if each Kill leads to the enemy's removal from _livingEnemies, for
		// example through EnemyDied.
		while (_livingEnemies.Count > 0) {
			_livingEnemies[0].Kill();
		}

		// Also reaches active children that are outside _livingEnemies, such as anti-powerups.
		List<Enemy> allEnemies = GetAllEnemies();
		foreach (Enemy curEnemy in allEnemies) {
			curEnemy.DestroyForReprieve(isColorful);
		}

		object[] leftOverIndicators = FindObjectsOfType(typeof(LocalSpawnIndicator));
		foreach (LocalSpawnIndicator indicator in leftOverIndicators) {
			Destroy(indicator.gameObject);
		}
	}

	public void DestroyAllOffScreenEnemies () {
		// Always uses the colorful reprieve, and afterwards clears every spawn indicator in the
		// scene.
		List<Enemy> offScreenPills = GetAllOffScreenPills();
		foreach (Enemy curEnemy in offScreenPills) {
			curEnemy.DestroyForReprieve(true);
		}

		object[] leftOverIndicators = FindObjectsOfType(typeof(LocalSpawnIndicator));
		foreach (LocalSpawnIndicator indicator in leftOverIndicators) {
			Destroy(indicator.gameObject);
		}
	}

	/// <summary>
	/// Searches only _livingEnemies, so anti-powerups are never returned. The distance limit is
	/// inclusive, and the excluded object is skipped.
	/// </summary>
	public List<Enemy> AllEnemiesInArea (Vector3 position, float radius, GameObject exclude) {
		List<Enemy> returnedList = new List<Enemy>();
		foreach (Enemy cur in _livingEnemies) {
			if (cur.gameObject == exclude)
				continue;
			if (Vector3.Distance(cur.transform.position, position) <= radius) {
				returnedList.Add(cur);
			}
		}

		return returnedList;
	}

	public List<Enemy> GetAllOnScreenPillsByColor (int color) {
		// Keeps the on-screen order, from bottom to top.
		List<Enemy> onScreenPills = GetAllOnScreenPills();
		List<Enemy> returnVal = new List<Enemy>();
		foreach (Enemy cur in onScreenPills) {
			if (cur.colorId == color) {
				returnVal.Add(cur);
			}
		}
		return returnVal;
	}

	public void DestroyEnemiesInList (List<Enemy> list) {
	}

	public void EnemyDied(Enemy e) {
		// Removing an enemy that is not in the list does nothing.
		_livingEnemies.Remove(e);
	}

	public  void DestroyAllEnemiesImmediately() {
		// Kills every active child of the container, anti-powerups included.
		foreach (Enemy cur in GetAllEnemies()) {
			cur.Kill();
		}
	}

	public void CompleteCourse () {
		// Spawns one tablet per level, and each spawn is still subject to the tablet cap.
		for (int i=0; i<_totalLevels; i++) {
			SpawnNewTablet();
		}
	}

	public void ScaleEnemySizes (Vector3 newSize, float time) {
		// Calls that overlap run as separate coroutines, and each starts its ease from _lastScale.
		StartCoroutine(ScaleOverTime(newSize, time));
	}

	IEnumerator ScaleOverTime (Vector3 newSize, float time) {
		float currentTime = 0f;
		var thisSize = Vector3.zero;
		// Writes the eased scale once per frame. When time is 0 or less, no frame runs and only
		// _lastScale changes.
		while (currentTime < time) {
			thisSize = EaseOutElastic(currentTime, _lastScale, (newSize - _lastScale), time);
			currentTime += Time.deltaTime;
			SetEnemyScales(thisSize);
			yield return false;
		}
		_lastScale = newSize;
	}

	Vector3 EaseOutElastic (float t, Vector3 b, Vector3 c, float d) {
		return new Vector3(EaseOutElastic(t, b.x, c.x, d), EaseOutElastic(t, b.y, c.y, d), EaseOutElastic(t, b.z, c.z, d));
	}

	/// <summary>
	/// ScaleOverTime calls this only while t &lt; d, so d is positive. Example for scale 1→2 (b=1,
	/// c=1): t/d of 0.25 gives about 2.14, an overshoot, and t/d of 0.5 gives about 1.68.
	/// </summary>
	float EaseOutElastic (float t, float b, float c, float d) {
		t /= d;
		var t2 = t * t;
		var t3 = t2 * t;
		return b + c * (58.795f * t3 * t2 + -184.19f * t2 * t2 + 210 * t3 + -103.6f * t2 + 20 * t);
	}

	/// <summary>
	/// Scales every pooled instance, active or not. Instances created afterwards keep the prefab's
	/// scale until the next call.
	/// </summary>
	void SetEnemyScales (Vector3 newScale) {
		for (int i=0; i < _enemyInstances.Count; i++) {
			foreach (GameObject enemy in _enemyInstances[i]) {
				enemy.transform.localScale = newScale;
			}
		}
	}
}

/*
 * Runs an end-of-level stat sequence. Initialize must come before Start: the first entry becomes
 * the main score and the rest form a queue. Start spawns the score stat and runs a coroutine that
 * plays its intro. For each queued stat, the coroutine then spawns it at the anchor, plays its
 * intro, adds its number to the main score, plays its outro and reports the number to the
 * callback. When the queue is empty the score plays its outro and the object destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelStatDisplay : MonoBehaviour {

	public LevelStat levelStatPrefab;
	public Transform nextStatAnchor;
	public float waitTime;
	public bool showingStats;
	
	public LevelStatInfo score;
	public List<LevelStatInfo> stats;
	
	private LevelStat mainScoreStat;
	private Callback.intDelegate _scoreReportCallback;

	// Use this for initialization
	public void Start () {
		mainScoreStat = Instantiate(levelStatPrefab, this.transform.position, levelStatPrefab.transform.rotation) as LevelStat;
		mainScoreStat.transform.parent = this.transform;
		mainScoreStat.SetData(score.label, score.number);
		
		showingStats = true;
		StartCoroutine(DoDisplay());
	}
	
	/// <summary>
	/// stats needs at least one entry, because stats[0] is read. A one-entry list leaves an empty
	/// queue.
	/// </summary>
	public void Initialize(List<LevelStatInfo> stats, Callback.intDelegate callback) {
		score = stats[0];
		this.stats = stats.GetRange(1, stats.Count - 1);
		
		_scoreReportCallback = callback;
	}
	
	private IEnumerator DoDisplay() {
		mainScoreStat.Intro();
		yield return StartCoroutine(WaitFor(mainScoreStat));
		
		yield return new WaitForSeconds(waitTime);
		while(stats.Count > 0) {
			LevelStatInfo info = stats[0];
			stats.RemoveAt(0);
			LevelStat nextStat = Instantiate(levelStatPrefab, nextStatAnchor.position, levelStatPrefab.transform.rotation) as LevelStat;
			nextStat.transform.parent = nextStatAnchor;
			nextStat.SetData(info.label, info.number);
			nextStat.Intro();
			yield return StartCoroutine(WaitFor(nextStat));
			
			yield return new WaitForSeconds(waitTime);
			mainScoreStat.AddScore(info.number);
			nextStat.Outro();
			yield return StartCoroutine(WaitFor(nextStat));
		
			if (_scoreReportCallback != null) {
				_scoreReportCallback((int)info.number);
			}
		}

		showingStats = false;
		mainScoreStat.Outro();
		yield return StartCoroutine(WaitFor(mainScoreStat));
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Yields each frame until the stat's current animation stops playing.
	/// </summary>
	private IEnumerator WaitFor(LevelStat stat) {
		while(stat.animation.isPlaying) {
			yield return true;
		}
	}
}

/*
 * Shows the local player's rank on one leaderboard as zero-padded digits in a TextMesh. Each frame
 * it looks for a ScoreManager until it finds one. It then subscribes to that manager's leaderboard
 * and score events, and handles the leaderboard at once if it is already available. Both handlers
 * store a positive rank and redraw, and until then the text shows X placeholders.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardRankingLoader : MonoBehaviour {
    public string   LeaderboardId;
	public string   Title;
	public int      numCharacters;
	
	public TextMesh scoreText;
	public TextMesh titleText;
	
	private bool    _scoreManagerLinked;
	
	/// <summary>
	/// -1 means no rank is known; UpdateRank treats any value of zero or below as unranked.
	/// </summary>
	private int     _rank = -1;
	
	
	void Awake() {
		if (scoreText == null) {
			scoreText = transform.Find("Score").gameObject.GetComponent<TextMesh>();
		}
	
		if (titleText == null) {
			titleText = transform.Find("Title").gameObject.GetComponent<TextMesh>();
		}
		
		if (titleText != null) {
			titleText.text = Title;
		}
	}	
	void Update () {
		if (!_scoreManagerLinked) {
			// Linking happens once, so a ScoreManager that appears later is never subscribed to.
			if (FindObjectsOfType(typeof(ScoreManager)).Length > 0) {
				_scoreManagerLinked = true;
				ScoreManager scoreManager = FindObjectsOfType(typeof(ScoreManager))[0]	as ScoreManager;
				
				scoreManager.LeaderboardReady	+= LeaderboardReady;
				scoreManager.ScoresReady		+= ScoresReady;
				
				if (scoreManager.LeaderboardAvailable(LeaderboardId)) {
					LeaderboardReady(scoreManager.GetLeaderboard(LeaderboardId));
				}
			}
		}
	}

	/// <summary>
	/// If the local user is missing from the scores, _rank keeps its previous value.
	/// </summary>
	private void ScoresReady(string id, IScore[] scores) {
		if (id == LeaderboardId) {
			foreach (IScore score in scores) //look for our score
			{
				if (score.userID == Social.localUser.id)
				{
					_rank = score.rank;
				}
			}
			
			UpdateRank();
		}
	}

	private void LeaderboardReady(ILeaderboard l) {
		if (l.id == LeaderboardId) 
		{
			if (l.localUserScore.rank <= 0)
				return;

			_rank = l.localUserScore.rank;
			UpdateRank();
		}
	}
	
	private void UpdateRank () {
		if (_rank > 0)
		{
			// With numCharacters 3 this builds "{0:000}", so rank 7 shows as "007".
			string pad = "{0:";
			for (int j=0;j<numCharacters;j++)
			{
				pad += "0";	
			}
			pad += "}";
			scoreText.text = string.Format(pad, _rank);
		}
		else
		{
			string pad = string.Empty;
			for (int j=0;j<numCharacters;j++)
			{
				pad += "X";	
			}
			scoreText.text = pad;			
		}
	}
}

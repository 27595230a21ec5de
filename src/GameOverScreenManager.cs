/*
 * Shows the end-of-game results and counts the final score up on screen. SetStats fills the text
 * meshes from a ScoreData and stores the target total. StartScoreTick then starts a looping tick
 * sound and sets the flag that makes Update run the count. When the count ends, or the object is
 * disabled, the tick sound's object is destroyed. SetStats must therefore run before
 * StartScoreTick for the count to reach the right total.
 */
using UnityEngine;

public class GameOverScreenManager : MonoBehaviour 
{
	#region Public Accessors
	public TextMesh scoreText;
	public TextMesh levelText;
	public TextMesh finalScoreText;
	public TextMesh maxComboText;
	public TextMesh avgComboText;
	public TextMesh[] highScoreNotification;
	public TextMesh modeDisplay;
	public TextMesh congratulationsText;
	public TexturedTextOffsetAnimator congratulationsAnimator;
    public SfxSettings sfxManager;

    /// <summary>
    /// Seconds elapsed in the current count; SetStats resets it to zero, and so does the end of a
    /// count.
    /// </summary>
    private float _timer = 0f;

	public float scoreLerpTime;
	#endregion

	private ulong _startScore;
	private ulong _latestFinalScore;
	private bool _shouldLerpFinalScore = false;

    private Sfx _levelTickSfx;

	void Update()
	{
		if( _shouldLerpFinalScore )
		{
			// Clamping the timer on the last frame makes the final Lerp use t = 1, so the exact
			// total is shown; e.g. with scoreLerpTime 2 and a total of 1,000,000, the display
			// reads 250,000 half a second in, formatted with thousands separators.
			if( _timer > scoreLerpTime )
			{
				_shouldLerpFinalScore = false;
				_timer = scoreLerpTime; 
			}

			finalScoreText.text = string.Empty+Mathf.Lerp(_startScore,_latestFinalScore,_timer/scoreLerpTime).ToString("n0");
			_timer += Time.deltaTime;

			if( !_shouldLerpFinalScore )
			{
				_timer = 0f;
				_startScore = 0;
                Destroy(_levelTickSfx.gameObject);
			}
		}
	}

    void OnDisable() 
    {
        if( _levelTickSfx != null )
            Destroy(_levelTickSfx.gameObject);
    }
    
	public void StartScoreTick()
	{
		_shouldLerpFinalScore = true;

        // Start the count!
        _levelTickSfx = sfxManager.CreateSound("LevelTick");
        _levelTickSfx.loop = true;
        _levelTickSfx.PlaySound();
    }

    public void SetStats( ScoreData scoreData )
    {
        int lastLevel = Settings<ProgressionSettings>.Instance.numLevels;

        Debug.Log("SCORE "+scoreData.scoreValue + " LEVEL " +  scoreData.levelReached + (
            scoreData.levelReached >= lastLevel ? " x LIVES " + scoreData.livesRemaining : string.Empty) +
            " FINAL " + scoreData.finalScore.ToString("n0") );

		foreach( var textMesh in highScoreNotification )
        {
            if( textMesh.transform.parent.gameObject.activeSelf )
            {
                // The notice is shown when no local high score is stored for the last played mode,
                // or when the final score beats it. The stored best is read as a float under a key
                // ending in the mode number.
                textMesh.gameObject.SetActive(PlayerPrefs.HasKey("LocalHighScore"+PlayerPrefs.GetInt("LastPlayedMode")) == false || scoreData.finalScore > (ulong)PlayerPrefs.GetFloat("LocalHighScore"+PlayerPrefs.GetInt("LastPlayedMode")));
            }
        }

        // A level of 0 is shown as 1, and the lives multiplier is appended only once the last
        // level was reached.
        scoreText.text = string.Empty+scoreData.scoreValue +  " X LVL " + (scoreData.levelReached > 0 ? scoreData.levelReached : 1) +
            (scoreData.levelReached >= lastLevel ? " x " + scoreData.livesRemaining + " LIVES" : string.Empty);

        _timer = 0f;
		_startScore = 0;
        _latestFinalScore = scoreData.finalScore;

		maxComboText.text = string.Empty + scoreData.highCombo;
        avgComboText.text = string.Empty + scoreData.averageCombo;

        if( PlayerPrefs.HasKey("LastPlayedMode") ) 
        {
			// Mode numbers other than 1 to 4 leave the previous text in place.
			switch( PlayerPrefs.GetInt("LastPlayedMode") )
            {
                case 1: modeDisplay.text = "R U S H"; break;
                case 2: modeDisplay.text = "B L I T Z"; break;
                case 3: modeDisplay.text = "P R E S S U R E"; break;
                case 4: modeDisplay.text = "B O N E R"; break;
            }
           
        }
        else
            modeDisplay.text = "I A M E R R O R";  

		congratulationsText.text = scoreData.levelReached >= lastLevel ? "YOU WIN" : "GAMEOVER";
		congratulationsAnimator.enabled = scoreData.levelReached >= lastLevel;
    }
}

using UnityEngine;
using System.Collections;

public class LifeIndicators : MonoBehaviour
{
	// in setup
	public LifeIndicator lifeIndicatorPrefab;
	public float distance;
	
	// state tracking
	private LifeIndicator[] lives;
	private int _currentLives;
	private int _currentIndex;
	
	// game manager connectors
	public GameGUIManager gameGUIManager;
	private GameManager _gameManager;
	
	public LifeIndicator GetCurrentIndicator() // for interfacing with precud crosshair class... feh
	{
		// Attract mode hides the indicators before any setup, so they are made on first use.
		if (lives == null) CheckForGameManager();
		// Clamps to the last indicator when the life count goes past the array.
		if(_gameManager.currentLives > lives.Length - 1)
		{
			Debug.Log("Testing nullref bug. If anything looks funky with life indicators it's because of this.");

			return lives[lives.Length - 1];
		}
		return lives[_gameManager.currentLives];
	}
	
	public void GainLife(int currentLife)
	{
		// Hidden in attract mode: no orb animation can start there.
		if (!gameObject.activeInHierarchy) return;
		// currentLife counts lives, so the new life's indicator sits at currentLife - 1.
		lives[currentLife - 1].Reset();
		lives[currentLife - 1].Implode();
	}
	
	public void LoseLife(int currentLife)
	{
		// check for bugs
		if (currentLife >= lives.Length)
		{
			Debug.Log("Life indicator data/display mismatch.");
			return;
		}
		
		// Here currentLife is used as the index of the life just lost.
		lives[currentLife].Reset();
		lives[currentLife].Explode();
	}

	// also used for resume
	public void SetInitialLifeDisplay()
	{
		for(int i = 0; i < GameSettings.getSettings().maxLives; ++i)
		{
			// Indexes below currentLives are lit and the rest are turned off.
			if(i <= _gameManager.currentLives - 1)
				lives[i].Reset();
			else
				lives[i].TurnOff();
		}
	}
	
	private void MakeIndicators()
	{
		// make an array of lives.
		int initialLives = GameSettings.getSettings().maxLives;
		
		// lets get all spawn positions straight way
		Vector3 spawnPosition = Vector3.right * (0.5f * (initialLives - 1) * distance);
		
		// Clears out earlier indicators so repeated setup doesn't stack duplicates.
		if (lives != null && lives.Length > 0)
		{
			foreach (LifeIndicator li in lives)
				Destroy(li.gameObject);
		}
		
		lives = new LifeIndicator[initialLives];
		for(int i = 0; i < initialLives; ++i)
		{
			LifeIndicator indicator = (LifeIndicator) Instantiate(lifeIndicatorPrefab, transform.position, Quaternion.identity);
			indicator.transform.parent = transform;
			indicator.transform.localPosition = spawnPosition;
			lives[i] = indicator;
			
			// move dat shit
			spawnPosition -= Vector3.right * distance;
		}
		
		SetInitialLifeDisplay();
	}

	bool CheckForGameManager()
	{
		_gameManager = gameGUIManager.gameManager;
		if (_gameManager == null)
			return false;
		// Gives the manager a reference to this object before the indicators are built.
		_gameManager.transform.SendMessage("SetLifeIndicatorsReference", this);

		MakeIndicators();
		return true;
	}

	#region intializers
	// dumb problem: if we make this OnEnable, it gets called before the game manager is set... some other OnEnable probably
	// is being called before, like the gameGUI or gameManager. caused a lot of initializiiinggg problems.
	public void InitialGameSetup()
	{
		if (!gameObject.activeSelf || !enabled)
			return;

		StartCoroutine(Setup());
	}
	
	private IEnumerator Setup()
	{
		// Retries every frame until the GUI manager has a game manager.
		while (!CheckForGameManager())
			yield return false;
	}
	#endregion
}

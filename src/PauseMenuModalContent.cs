/*
 * Pause menu: Initialize shows either a finish or a quit button depending on the game's mode, and
 * a selected action either resumes play or sends the game to attract mode.
 */
using System.Collections;
using UnityEngine;

public class PauseMenuModalContent : ModalContent
{
	public MenuActionPair resumeAction;
	public MenuActionPair quitAction;
	public MenuActionPair finishAction;
	
	public GameObject quitButton;
	public GameObject finishButton;
	
	private void Start() 
	{
		Settings<MenuSettings>.Subscribe(this);
	}
	
	//* INITIALIZATIONS * //

	public override void Initialize()
	{
		PopulateAchievementData();
		ShowExitButton();
		
		base.Initialize();
	}
	
	public override IEnumerator Construct()
	{
		yield return StartCoroutine(base.Construct());
	}
	
	public override IEnumerator Deconstruct()
	{
		yield return StartCoroutine(base.Deconstruct());
	}
	
	public void OnMenuActionSelected(MenuActionNode action)
	{
		if (resumeAction.actionId == action.id)
		{
			ResumeGame();
		}
		
		// Finish and quit differ only in which button shows them; both end the run through attract
		// mode.
		if (quitAction.actionId == action.id || finishAction.actionId == action.id)
		{
			QuitGame();
		}
	}
	
	//* DATA MANIPULATION * //
	
	private void PopulateAchievementData()
	{
	}
	
	//* UI FUNCTIONS * //
	
	private void ShowExitButton()
	{
		quitButton.gameObject.SetActive(false);
		finishButton.gameObject.SetActive(false);
		
		// Challenge and Pro challenge runs get the finish button; any other run gets quit.
		if (_game.CheckIfWasChallengeMode() || _game.CheckIfProChallenge())
		{
			finishButton.gameObject.SetActive(true);
		}else
		{
			quitButton.gameObject.SetActive(true);
		}
	}

	private void ResumeGame()
	{ 
		// The cursor is hidden and the game unpaused before the modal itself closes.
		_hudSettings.HideCursor();
		_game.Unpause();
		_hudSettings.HideModal();
	}

	private void QuitGame()
	{
		if (_game == null) { return; }
		_game.DoAttractMode();
	}
	
	//* UTILITIES * //
	
	private GlobalHudSettings _hudSettings { get{ return Settings<GlobalHudSettings>.Instance; } }
	private GameManager _game { get { return Settings<GlobalReferenceSettings>.Instance.game; } }
}

/*
 * Drives the main-menu modal. Initialize picks the bottom row for the platform and hides the three
 * info tags, and Construct updates those tags after the opening transition; the more-games action
 * opens an external page.
 */
using System.Collections;
using UnityEngine;

public class MainMenuModal : ModalContent
{
	public InfoTag pharmacyInfoTag;
	public InfoTag achievementInfoTag;
	public InfoTag challengesInfoTag;
	
	public GameObject iOSRowWithCredits;
	public GameObject iOSRowWithoutCredits;
	public GameObject standaloneRowWithCredits;
	
	public MenuActionPair moreGamesAction;

	//* INITIALIZATIONS * //
	
	private void Start() 
	{
		Settings<MenuSettings>.Subscribe(this);
	}
	
	private void OnDestroy()
	{
		Settings<MenuSettings>.Unsubscribe(this);
		StopAllCoroutines();
	}
	
	public override void Initialize()
	{
		InitializeBottomRow();
		pharmacyInfoTag.Hide();
		achievementInfoTag.Hide();
		challengesInfoTag.Hide();
		
		base.Initialize();
	}
	
	public override IEnumerator Construct()
	{
		yield return StartCoroutine(base.Construct());

		// Waits half a second after the opening finishes before updating tags, and another half
		// second after new pharmacy products are shown.
		yield return new WaitForSeconds(0.5f);
		
		if (pharmacyInfoTag.NumNewProducts() > 0)
		{
			pharmacyInfoTag.UpdateWithNewProducts();
			yield return new WaitForSeconds(0.5f);
		}
		
		achievementInfoTag.UpdateWithNewAchievements();
		challengesInfoTag.UpdateWithNewChallenges();
	}
	
	public override IEnumerator Deconstruct()
	{
		yield return StartCoroutine(base.Deconstruct());
	}
	
	public void OnMenuActionSelected(MenuActionNode action)
	{
		if (moreGamesAction.actionId == action.id)
		{
			Application.OpenURL("http://studio.example/games");
		}
	}

	//* VISUAL MANIPULATION * //

	private void InitializeBottomRow()
	{
		DeactivateBottomRow();
		// Credits appear only once the profile has completed the game. On iPhone exactly one row
		// shows; elsewhere no row shows until credits unlock.
		bool showCredits = ProfileManager.GetCurrentProfile().CheckIfGameCompleted();
		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (showCredits)
			{
				iOSRowWithCredits.SetActive(true);
			}else
			{
				iOSRowWithoutCredits.SetActive(true);
			}
		}else
		{
			if (showCredits)
			{
				standaloneRowWithCredits.SetActive(true);
			}
		}
	}

	private void DeactivateBottomRow()
	{
		iOSRowWithCredits.SetActive(false);
		iOSRowWithoutCredits.SetActive(false);
		standaloneRowWithCredits.SetActive(false);
	}
}

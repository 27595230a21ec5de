/*
 * Builds the progress screen on Initialize. It sets up the checkpoints and writes a subtitle such
 * as "12/40 items unlocked". It then shows either the stat display or a no-stats message,
 * depending on whether the profile holds recent score data.
 */
using System.Collections;
using UnityEngine;

public class ProgressModalContent : ModalContent
{
	public LevelStartCheckpoints checkpoints;
	public ProgressStatDisplay stats;
	public TextMesh subtitle;
	public GameObject noStatMessage;
	
	private bool _hasStatData;

	public override void Initialize()
	{
		checkpoints.Initialize();
		
		int totalItems = Settings<ProductSettings>.Instance.GetTotalItems();
		int itemsCollected = ProfileManager.GetCurrentProfile().GetTotalItems();
		
		_hasStatData = CheckForScoreData();
		
		noStatMessage.SetActive(!_hasStatData);
		stats.gameObject.SetActive(_hasStatData);
		
		// Stats are initialized only when there is data to show.
		if (_hasStatData){ stats.Initialize(); }
		
		subtitle.text = string.Format("{0}/{1} items unlocked", itemsCollected, totalItems);
		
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

	private PlayerProfile _profile { get { return ProfileManager.GetCurrentProfile(); } }

	private bool CheckForScoreData()
	{
		if (ProfileManager.GetCurrentProfile().GetMostRecentScoreData() != null)
		{
			return true;
		}
		
		return false;
	}

}

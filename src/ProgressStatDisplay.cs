/*
 * Shows a grid of stats for one range (last play, best play or lifetime) and cycles ranges with
 * buttons. Initialize finds the logic whose type matches the current range and shows its title.
 * For each position info it creates a ProgressStatItem once and reuses it afterward. It fills each
 * item with the string returned by the logic method named in the info.
 */
using UnityEngine;

public enum StatRangeType
{
	LastPlay,
	BestPlay,
	Lifetime,
	Total
};

public class ProgressStatDisplay : MonoBehaviour, IButtonReceiver
{
	public ProgressStatLogic[] logics;
	public ProgressStatItem statDisplayPrefab;
	public ProgressStatPositionInfo[] statInfos;
	
	public StatRangeType[] rangeTypes;
	public int currentRangeTypeIndex;
	
	public TextMesh statRangeTitle;
	
	public Transform statDisplayHolder;
	
	void Awake()
	{
	}
	
	public void Initialize()
	{
		ProgressStatLogic logic = SetStatRange();
		PopulateStatDisplayContent(logic);
	}
	
	private ProgressStatLogic SetStatRange()
	{
		ProgressStatLogic logic = GetLogicByType(rangeTypes[currentRangeTypeIndex]);

		statRangeTitle.text = logic.title;
		return logic;
	}
	
	private void PopulateStatDisplayContent(ProgressStatLogic logicToUse)
	{
		ClearStatDisplayContent();
		
		foreach(ProgressStatPositionInfo info in statInfos) {
			Vector3 spawnPos = info.location.position;
			string goName = info.title;
			
			//populate display with prefab
			ProgressStatItem item = null;
			// Items are spawned only on the first fill. Later range switches reuse the stored
			// display and only change its value.
			if (info.display == null) {
				item = Parenter.InstantiateAndParent<ProgressStatItem>(statDisplayPrefab, spawnPos, Quaternion.identity, statDisplayHolder, goName);
				item.SetTitle(goName);
				info.display = item;
			} else {
				item = info.display;
			}
			
			//fill in value
			string value = Reflection.CallFunctionByNameReturnString(logicToUse, info.name, null);
			item.SetValue(value);
			
		}
	}
	
	private void ClearStatDisplayContent()
	{
		foreach (ProgressStatPositionInfo spi in statInfos) {
			if (spi.display != null) {
				spi.display.ResetValue();
			}
		}
	}
	
	private ProgressStatLogic GetLogicByType(StatRangeType type)
	{
		foreach (ProgressStatLogic logic in logics) {
			if (logic.type == type) {
				return logic;
			}
		}
		return null;	
	}
	
	public void OnButtonPressed(SimpleButton button)
	{
		// Adds the button's value and wraps. A value of 1 from index 2 of 3 ranges gives 0, and
		// any negative sum gives the last index.
		currentRangeTypeIndex = (currentRangeTypeIndex + button.value) >= 0 ? (currentRangeTypeIndex + button.value) % rangeTypes.Length : rangeTypes.Length - 1;
		Initialize();
			
	}
}

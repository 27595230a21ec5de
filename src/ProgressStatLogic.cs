/*
 * Base for the stat range logics. ProgressStatDisplay matches type and shows title as the heading,
 * and _profile reads the current profile on every access.
 */
using UnityEngine;

public class ProgressStatLogic : MonoBehaviour
{
	public StatRangeType type;
	
	public string title;
	
	protected PlayerProfile _profile {
		get {
			return ProfileManager.GetCurrentProfile();
		}
	}
}

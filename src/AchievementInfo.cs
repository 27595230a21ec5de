/*
 * XML-serializable progress record for one achievement. It stores the achievement's guid, current
 * progress and max as attributes. The Achievement itself is not serialized; it is looked up by
 * guid through AchievementSettings, either in the guid constructor or lazily on first read of the
 * achievement property after deserialization.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
[XmlRoot("AchievementInfo")]
public class AchievementInfo  {
	
	[XmlIgnore]
	private Achievement _achievement;

	[XmlAttribute("progress")]
	public float progress = 0f;
	
	[XmlAttribute("max")]
	public float max = 0f;
	
	[XmlAttribute("guid")]
	public string guid;

    public AchievementInfo() { }

    public AchievementInfo(Achievement achievement) {
        _achievement = achievement;
        guid = _achievement.guid;
    }

    public AchievementInfo(string guid) {
        _achievement = Settings<AchievementSettings>.Instance.GetAchievementByGuid(guid);
        // Reads through the property. _achievement is already set here, so this copies the guid
        // from the looked-up achievement.
        this.guid = achievement.guid;
    }

    [XmlIgnore]
	public Achievement achievement {
		get { 
			// Deserialized instances only carry guid, so the first read resolves and caches the
			// Achievement.
			if (_achievement == null){
				_achievement = Settings<AchievementSettings>.Instance.GetAchievementByGuid(guid);
			}
			return _achievement; 
		}
	}
}

/*
 * Holds one bonus level's progress record (its type, highest level reached and whether it has been
 * viewed) and converts it to and from XML text with XmlSerializer, writing each field as an
 * attribute.
 */
using UnityEngine;
using System.IO;
using System.Xml.Serialization;

[System.Serializable]
public class BonusLevelDatum {
	[XmlAttribute("type")]
	public LevelType type;
	[XmlAttribute("highestLevelReached")]
	public int highestLevelReached;
	[XmlAttribute("alreadyViewed")]
	public bool alreadyViewed;
	
	/// <summary>
	/// XmlSerializer needs a parameterless constructor to create the object when it deserializes.
	/// </summary>
	public BonusLevelDatum() { }
	
	public BonusLevelDatum(LevelType type, int level) {
		this.type = type;
		highestLevelReached = level;
		// PopStar records are marked viewed as soon as they are built.
		if (type == LevelType.PopStar) {
			alreadyViewed = true;
		}
	}
	
	public string ToXmlString() {
		XmlSerializer serializer = new XmlSerializer(typeof(BonusLevelDatum));
		StringWriter textWriter = new StringWriter();
		serializer.Serialize(textWriter, this);
		return textWriter.ToString();
	}
	
	public static BonusLevelDatum FromXmlString(string bonusLevelDatum) {
		XmlSerializer serializer = new XmlSerializer(typeof(BonusLevelDatum));
		using(TextReader reader = new StringReader(bonusLevelDatum)){
			// Malformed XML throws from Deserialize; the 'as' cast gives null if the result is not
			// a BonusLevelDatum.
			return serializer.Deserialize(reader) as BonusLevelDatum;
		}
	}
}

/*
 * Displays one leaderboard row. Initialize fills the name, score, combo and ordinal rank texts,
 * hides the place and new markers, and zeroes the alpha of those three texts. The list sets a
 * state through SetActive, SetInactive or SetInvisible. UpdateState turns that state into an alpha
 * target and a lerp speed, and UpdateDisplay moves the colors of changers and textChangers toward
 * that target. The new marker and hover highlighting appear only on rows built with showPos.
 */
using UnityEngine;

public class LeaderboardScrollableListItem : ScrollableListItem 
{
	public TextMesh name;
	public TextMesh hiscore;
	public TextMesh hicombo;
	public GeometricPrimitive[] changers;
	public TextMesh[] textChangers;
	public TextColorChanger[] colorChangers;

	public GameObject placeObject;
	public GameObject newObject;
	public TextMesh rankText;

	private bool _showPos = false;

	private float _alphaTarget 		= 1;
	private float _alphaLerpSpeed 	= .33f;

	public void Initialize (string nameText, string hiscoreText, string hicomboText, int rank, bool showPos)
	{
		name.text = nameText;
		hiscore.text = hiscoreText;
		hicombo.text = hicomboText;


		// Worked cases: 1 gives 1ST, 12 gives 12TH through the last check, 22 gives 22ND, and 0
		// gives 0TH.
		string rankedText = string.Empty + rank;
		// Numbers 11 to 15 get "TH" instead of ST/ND/RD, so 11 reads 11TH and 21 reads 21ST.
		if ( rank%10 == 1 ){
			if ( rank < 10 || rank > 15 )rankedText += "ST";
		}
		if ( rank%10 == 2 ){
			if ( rank < 10 || rank > 15)rankedText += "ND";
		}
		if ( rank%10 == 3 ){
			if ( rank < 10 || rank > 15)rankedText += "RD";
		}
		if ( (rank%10 >= 4) || rank%10 == 0 || (rank > 10 && rank < 15) )	rankedText += "TH";
		rankedText += " PLACE";
		rankText.text = rankedText;


		_showPos = showPos;

		// Text starts fully transparent; UpdateDisplay fades it toward _alphaTarget.
		name.color = new Color(name.color.r , name.color.g, name.color.b, 0); 
		hiscore.color = new Color(hiscore.color.r , hiscore.color.g, hiscore.color.b, 0); 
		hicombo.color = new Color(hicombo.color.r , hicombo.color.g, hicombo.color.b, 0); 

		placeObject.SetActive(false);		
		newObject.SetActive(false);		

	}	

	public override void UpdateState ()
	{
		// The speed is reset on every call, so the single-step speed from Invisible does not carry
		// over once the row becomes visible again.
		_alphaLerpSpeed = .33f;

		switch(_listItemState)
		{
			case ScrollableListItemState.Active:
				// Active and Inactive both target full opacity, so only Invisible changes how the
				// row looks.
				_alphaTarget = 1;
				break;
			case ScrollableListItemState.Inactive:
				_alphaTarget = 1;
				break;
			case ScrollableListItemState.Invisible:
				_alphaTarget = 0;
				// An item that turns invisible fades in a single step, with a lerp factor of 1,
				// instead of a third at a time.
				_alphaLerpSpeed = 1;
				break;
		}
	}

	/// <summary>
	/// Each call covers a third of the remaining distance, so alpha goes from 0 to about 0.33, 0.55
	/// and then 0.70, and reaches the target only over repeated calls. Only the changers and
	/// textChangers arrays are faded here.
	/// </summary>
	public override void UpdateDisplay (bool updateImmediately = false)	
	{

		foreach (GeometricPrimitive s in changers)
		{
			Color targetColor = new Color (s.color.r, s.color.g, s.color.b, _alphaTarget);
			s.color = Color.Lerp(s.color, targetColor, _alphaLerpSpeed);
		}

		foreach (TextMesh s in textChangers)
		{
			Color targetColor = new Color (s.color.r, s.color.g, s.color.b, _alphaTarget);
			s.color = Color.Lerp(s.color, targetColor, _alphaLerpSpeed);	
		}
	}

	/// <summary>
	/// These setters only record the state, so UpdateState must run afterwards for the alpha target
	/// to change.
	/// </summary>
	public override void SetActive ()
	{
		_listItemState = ScrollableListItemState.Active;
	}

	public override void SetInactive ()
	{
		_listItemState = ScrollableListItemState.Inactive;
	}

	public override void SetInvisible ()
	{
		_listItemState = ScrollableListItemState.Invisible;
	}

	public void SetNewScore ()
	{
		if (!_showPos) return;
		newObject.SetActive(true);
	}

	public void OnCursorOver ()
	{
		// Hover highlighting is skipped for rows that are hidden or fading out.
		if (!_showPos || _alphaTarget <=0) return;
		placeObject.SetActive(true);

		// Hover switches the color changers from their static color to the player's color, and
		// OnCursorExit switches them back.
		foreach (TextColorChanger changer in colorChangers)
		{
			changer.useStaticColor = false;
			changer.ColorChange(Settings<ColorSettings>.Instance.playerColorId);
		}
	}

	public void OnCursorExit ()
	{
		if (!_showPos) return;
		placeObject.SetActive(false);

		foreach (TextColorChanger changer in colorChangers)
		{
			changer.useStaticColor = true;
			changer.ColorChange(Settings<ColorSettings>.Instance.playerColorId);
		}
	}
}

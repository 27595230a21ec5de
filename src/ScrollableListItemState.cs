/// <summary>
/// State of a row of a ScrollableList: the selected row, another row in view, or a row out of
/// view. Active is the default.
/// </summary>
public enum ScrollableListItemState
{
	Active = 0,
	Inactive,
	Invisible,
}

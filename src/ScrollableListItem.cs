using UnityEngine;

/// <summary>
/// Base of a row of a ScrollableList. The list sets the row's state and then calls UpdateState and
/// UpdateDisplay every frame; rows turn the state into their look.
/// </summary>
public abstract class ScrollableListItem : MonoBehaviour {
	protected ScrollableListItemState _listItemState;

	/// <summary>
	/// Picks the targets of the look from the state.
	/// </summary>
	public virtual void UpdateState() {
	}

	/// <summary>
	/// Moves the look toward its targets, or straight onto them when updateImmediately is set.
	/// </summary>
	public virtual void UpdateDisplay(bool updateImmediately = false) {
	}

	public virtual void SetActive() {
		_listItemState = ScrollableListItemState.Active;
	}

	public virtual void SetInactive() {
		_listItemState = ScrollableListItemState.Inactive;
	}

	public virtual void SetInvisible() {
		_listItemState = ScrollableListItemState.Invisible;
	}

	/// <summary>
	/// Shows the row's final look at once.
	/// </summary>
	public virtual void ForceUpdate() {
		UpdateState();
		UpdateDisplay(true);
	}
}

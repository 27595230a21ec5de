using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lays out rows in a column below its position, itemSpacing apart, and shows visibleItems of them
/// at a time. The scrollbar's value picks the active row (top of the bar the first row, bottom the
/// last) and moves the window so that row stays in view; rows outside the window are invisible.
/// </summary>
public class ScrollableList : MonoBehaviour {
	public List<ScrollableListItem> list = new List<ScrollableListItem>();
	public Scrollbar scrollbar;
	public int visibleItems = 5;
	public float itemSpacing = 1.0f;
	public float lerpSpeed = 0.33f;

	void Update() {
		for (int i = 0; i < list.Count; i++) {
			UpdateItem(i, false);
		}
	}

	/// <summary>
	/// Parents the row to the list and puts it straight into its place and look.
	/// </summary>
	public void AddListItem(ScrollableListItem item) {
		item.transform.parent = transform;
		list.Add(item);
		UpdateItem(list.Count - 1, true);
	}

	/// <summary>
	/// Destroys every row.
	/// </summary>
	public void ClearList() {
		foreach (ScrollableListItem item in list) {
			Destroy(item.gameObject);
		}
		list.Clear();
	}

	/// <summary>
	/// The selected row, or null while the list is empty.
	/// </summary>
	public ScrollableListItem GetActiveItem() {
		if (list.Count == 0)
			return null;

		return list[GetActiveIndex()];
	}

	private void UpdateItem(int index, bool updateImmediately) {
		ScrollableListItem item = list[index];
		int active = GetActiveIndex();
		int first = GetFirstVisibleIndex(active);

		if (index == active) {
			item.SetActive();
		} else if (index >= first && index < first + visibleItems) {
			item.SetInactive();
		} else {
			item.SetInvisible();
		}

		Vector3 target = new Vector3(0, -(index - first) * itemSpacing, 0);
		if (updateImmediately) {
			item.transform.localPosition = target;
			item.ForceUpdate();
		} else {
			// Eases a fixed share of the way each frame, like the other sliding displays.
			item.transform.localPosition = Vector3.Lerp(item.transform.localPosition, target, lerpSpeed);
			item.UpdateState();
			item.UpdateDisplay();
		}
	}

	private float GetScrollValue() {
		if (scrollbar == null)
			return 0;

		return Mathf.Clamp01(scrollbar.GetCurrentDecimalValue());
	}

	private int GetActiveIndex() {
		int index = Mathf.RoundToInt(GetScrollValue() * (list.Count - 1));
		return Mathf.Clamp(index, 0, list.Count - 1);
	}

	/// <summary>
	/// The first row of the window, which follows the scroll value and always holds the active row.
	/// </summary>
	private int GetFirstVisibleIndex(int active) {
		if (list.Count <= visibleItems)
			return 0;

		int first = Mathf.RoundToInt(GetScrollValue() * (list.Count - visibleItems));
		return Mathf.Clamp(first, active - visibleItems + 1, active);
	}
}

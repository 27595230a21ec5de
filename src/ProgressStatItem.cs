/*
 * Holds a title and a value and copies both into its text meshes every frame, so SetTitle and
 * SetValue appear on the next Update. ResetValue also clears the shown value right away.
 */
using UnityEngine;

public class ProgressStatItem : MonoBehaviour
{
	public TextMesh titleText;
	public TextMesh valueText;
	
	private string _title;
	private string _value;
	
	public void ResetValue()
	{
		valueText.text = _value = string.Empty;
	}
	
	public void SetTitle(string title)
	{
		_title = title;
	}
	
	public void SetValue(string value)
	{
		_value = value;
	}
	
	public void Update()
	{
		titleText.text = _title;
		valueText.text = _value;
	}
}

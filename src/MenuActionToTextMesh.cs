/*
 * Keeps a TextMesh in sync with the name of a menu action node, in the editor and at runtime. Each
 * frame it re-renders when the node's name changes or a watched field changes. Rendering can add
 * spaces and change case.
 */
using UnityEngine;
using System.Text.RegularExpressions;

[ExecuteInEditMode]
[RequireComponent(typeof(TextMesh))]
public class MenuActionToTextMesh : MonoBehaviour {
	[WatchField] public MenuActionPair action;
	[WatchField] public bool addSpaces = false;
	[WatchField] public bool isUppercase = false;
	[WatchField] public bool isLowercase = false;
	
	private WatchedFields watcher;
	private TextMesh textMesh;
	private string lastText = string.Empty;
	
	void Start () {
		Init();
	}
	
	private void Init(){
		watcher = new WatchedFields(this);	
		textMesh = GetComponent<TextMesh>();
		UpdateText();
	}
	
	void Update () {
		// Initializes on demand if the watcher is still null, so Update never uses a missing
		// watcher.
		if (watcher == null){
			Init();
		}
		// Because of short-circuiting, HasChanged is not called on frames when the name changed.
		if (CheckTextChanged() || watcher.HasChanged()){
			UpdateText();
		}
	}
	
	private bool CheckTextChanged(){
		if (action == null){
			return false;
		}
		
		MenuActionNode node = action.GetActionNode();
		// Caches the name in lastText, so this is true only on the first frame after a rename.
		if (node != null && lastText != node.name){
			lastText = node.name;
			return true;
		}
		
		return false;
	}
	
	private void UpdateText(){
		// Starts from the cached name. The text stays empty until a node has been found.
		string newText = lastText;
		if (addSpaces){
			// Adds a space after every character except newlines, leaving a trailing space. For
			// example, "Play" becomes "P l a y ".
			newText = Regex.Replace(newText, "(.)" , "$1 ");
		}
		if (isUppercase){
			newText = newText.ToUpper();
		}
		// Runs after uppercasing, so if both flags are set the result is lowercase.
		if (isLowercase){
			newText = newText.ToLower();
		}
		textMesh.text = newText;
	}
}

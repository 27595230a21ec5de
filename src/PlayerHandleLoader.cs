/*
 * Shows the local social user's name in this object's TextMesh. Each frame it looks for a
 * ScoreManager until one exists. If the user is already authenticated it writes the name at once;
 * otherwise it waits for the manager's UserLogin event.
 */
using UnityEngine;

public class PlayerHandleLoader : MonoBehaviour {
	
	private TextMesh _text;

	private bool _scoreManagerLinked;

	void Start() {	
		if (_text == null)
		{
			_text = gameObject.GetComponent < TextMesh >();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!_scoreManagerLinked) 
		{
			if (FindObjectsOfType(typeof(ScoreManager)).Length > 0) 
			{
				_scoreManagerLinked = true;
				ScoreManager scoreManager = FindObjectsOfType(typeof(ScoreManager))[0]	as ScoreManager;

				Debug.Log ("LINKED");

				if (Social.Active != null && Social.localUser.authenticated)
				{
					Debug.Log("ALREADY LOGGED IN!");
					UserLoggedIn();
				}
				else
				{
					Debug.Log("WAITING TO LOG IN!");
					scoreManager.UserLogin	+= UserLoggedIn;
				}
			}
			
			// Logged every frame until the link is made, including the frame that links.
			Debug.Log ("WAITING");
		}
	}
	
	private void UserLoggedIn () {
		Debug.Log ("LOGGED IN! " + Social.localUser.userName);

		if (_text != null)
		{
			_text.text = Social.localUser.userName;
		}
	}
}

/*
 * Stores a points total, shows its text in two labels and restarts the animation on each call;
 * disabling clears both labels.
 */
using UnityEngine;

public class PointsPopup : MonoBehaviour {

	private	int	    	_points;
	public	TextMesh	scoreText;
	public	TextMesh	comboText;
	public	Animation	anim;

	public int points { get { return _points; } }

	void OnDisable () {
		if (scoreText  != null)	{ scoreText.text = string.Empty; }
		if (comboText  != null)	{ comboText.text = string.Empty; }
	}

	public void SetDisplayAndPlay(int totalPoints, string pointsText, string newComboText) {
		_points = totalPoints;
		scoreText.text = pointsText;
		comboText.text = newComboText;
		
		anim.Stop();
		anim.Play();
	}
}

/*
 * Fills the name, score and combo labels of a score row. Each frame it also fades them by the
 * row's height relative to two limit transforms. Within fadeDistance of a limit the alpha ramps,
 * beyond the limits the labels are clear, and between them they are white.
 */
using UnityEngine;

public class ScoreEntryFadeout : MonoBehaviour {

	public Transform	topLimit;
	public Transform	botLimit;
	public float		fadeDistance = 1;
	public TextMesh		nameText;
	public TextMesh		scoreText;
	public TextMesh		comboText;

	public void SetScoreInfo(string name, ulong score, int combo) {
		nameText.text  = name;
		// "n0" adds group separators and no decimals, so 1234567 becomes "1,234,567" in cultures
		// that use commas.
		scoreText.text = score.ToString("n0");
		comboText.text = combo.ToString("n0");

		// A negative combo hides the combo label.
		if (combo < 0) {
			comboText.text = string.Empty;
		}
	}

	void LateUpdate() {
		// Without both limits the colours are left as they are.
		if (topLimit == null || botLimit == null) { return; }

		// The top limit is checked first, so it wins when both limits are in range. With top y 5
		// and fadeDistance 1, a row at 4.5 gives 0.5 (half alpha), and a row at 5.5 clamps to 0
		// (clear).
		if (Mathf.Abs(transform.position.y - topLimit.position.y) <= fadeDistance) {
			nameText.renderer.material.color  = Color.Lerp(Color.clear, Color.white, Mathf.Clamp((topLimit.position.y - transform.position.y)/fadeDistance, 0, 1));
			scoreText.renderer.material.color = Color.Lerp(Color.clear, Color.white, Mathf.Clamp((topLimit.position.y - transform.position.y)/fadeDistance, 0, 1));
			comboText.renderer.material.color = Color.Lerp(Color.clear, Color.white, Mathf.Clamp((topLimit.position.y - transform.position.y)/fadeDistance, 0, 1));
		}
		else if (Mathf.Abs(transform.position.y - botLimit.position.y) <= fadeDistance) {
			nameText.renderer.material.color  = Color.Lerp(Color.white, Color.clear, Mathf.Clamp((  botLimit.position.y - transform.position.y)/fadeDistance, 0, 1));
			scoreText.renderer.material.color = Color.Lerp(Color.white, Color.clear, Mathf.Clamp((  botLimit.position.y - transform.position.y)/fadeDistance, 0, 1));
			comboText.renderer.material.color = Color.Lerp(Color.white, Color.clear, Mathf.Clamp((  botLimit.position.y - transform.position.y)/fadeDistance, 0, 1));
		}
		else if (transform.position.y > topLimit.position.y || transform.position.y < botLimit.position.y) {
			nameText.renderer.material.color  = Color.clear;
			scoreText.renderer.material.color = Color.clear;
			comboText.renderer.material.color = Color.clear;
		}
		else {
			nameText.renderer.material.color  = Color.white;
			scoreText.renderer.material.color = Color.white;
			comboText.renderer.material.color = Color.white;
		}
	}
}

/*
 * Shows a short animated label for new products, achievements, bonus levels and high scores: a
 * bordered quad that widens to fit its text, with a white overlay that flashes. Each Update method
 * reads the current profile, then either fills the tag through Initialize and plays the InfoTag
 * sound, or hides it. Initialize sets a target width, and Update eases the quad toward it every
 * frame while keeping the flasher the same size.
 */
using UnityEngine;
using System.Collections;

public class InfoTag : MonoBehaviour {
	
	public BorderedQuad tagQuad;
	public BorderedQuad whiteFlasher;
	public TextMesh text;
	
	public float lerpSpeed = 0.33f;
	
	private Vector2 _startSize;
	private Vector2 _tagTargetSize;
	/// <summary>
	/// The start text is empty, so Reset and Hide both clear the label.
	/// </summary>
	private string _startText = string.Empty;
	
	private void Awake() {
		SetResetInfo();
	}
	
	private void Update() {
		AnimateDisplay();
	}
	
	private void SetResetInfo() {
		// The size set in the inspector becomes the base that every target width grows from.
		_startSize = tagQuad.size;
		_startText = string.Empty;
		Reset();
	}
	
	private void Reset() {
		if (tagQuad == null) { return; }
		tagQuad.renderer.enabled = true;
		tagQuad.size = _tagTargetSize = _startSize;
		text.text = _startText;
		whiteFlasher.size = tagQuad.size;
	}
	
	private void AnimateDisplay() {
		// Moves a fixed fraction of the remaining gap each frame, so the speed follows frame rate:
		// at 0.33 a gap of 3 becomes about 2, then 1.34.
		tagQuad.size = Vector2.Lerp(tagQuad.size, _tagTargetSize, lerpSpeed);
		whiteFlasher.size = tagQuad.size;
	}
	
	private bool CheckForNullElements() {
		return tagQuad == null || text == null;
	}
	
	public void Initialize(string message) {
		Show();
		// Show runs before this check, but it performs its own null check first.
		if (CheckForNullElements()) { return; }
		text.text = message;
		float width = text.renderer.bounds.size.x;
		// Widen from the start size by the rendered text width plus one unit of padding; a
		// 2-unit quad with 3-unit text targets 6.
		_tagTargetSize = new Vector2(_startSize.x + width + 1, tagQuad.size.y);
		Flash();
	}
	
	public void Hide() {
		if (CheckForNullElements()) { return; }
		tagQuad.renderer.enabled = false;
		text.text = _startText;
	}
	
	public void Show() {
		if (CheckForNullElements()) { return; }
		tagQuad.renderer.enabled = true;
	}
	
	public int NumNewProducts() {
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		return Settings<ProductSettings>.Instance.GetUnpurchasedProductCount(profile);
	}
	
	public bool UpdateWithNewProducts() {
		// Reset first so the tag starts again from its start size, not from a tag already widened by
		// an earlier message.
		Reset();
		int numNew = NumNewProducts();
		if (numNew > 0) {
			Initialize(numNew.ToString() + " new!");
			Settings<SfxSettings>.Instance.PlaySound("InfoTag");
		} else {
			Hide();
		}
		// Tells the caller whether the tag ended up shown.
		return numNew > 0;
	}
	
	public int NumNewAchievements() {
		return ProfileManager.GetCurrentProfile().recentAchievements.Count;
	}
	
	public void UpdateWithNewAchievements() {
		int numNew = NumNewAchievements();
		if (numNew > 0) {
			Initialize(numNew.ToString() + " Earned!");
			Settings<SfxSettings>.Instance.PlaySound("InfoTag");
		} else {
			
			Hide();
		}
	}
	
	public void UpdateWithNewChallenge(LevelType type) {
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		// The level is marked viewed as soon as "New!" is shown, so the next call for that type
		// hides the tag.
		if (profile.CheckIfBonusLevelUnlocked(type) && !profile.GetBonusLevelDatumViewedByType(type)) {
			Initialize("New!");
			Settings<SfxSettings>.Instance.PlaySound("InfoTag");
			profile.SetBonusLevelViewedByType(type);
		} else {
			Hide();
		}
	}
	
	public void UpdateWithNewChallenges() {
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		int numUnseen = profile.GetNumNewBonusLevels();
		if (numUnseen > 0) {
			Initialize(numUnseen.ToString() + " new!");
			Settings<SfxSettings>.Instance.PlaySound("InfoTag");
		} else {
			Hide();
		}
	}
	
	public void UpdateWithHighScore(HighScoreType type) {
		string message = string.Empty;
		switch (type) {
			case HighScoreType.High:
				message = "New High Score!";
				break;
			case HighScoreType.PersonalBest:
				message = "New Personal Best!";
				break;
			case HighScoreType.Friends:
				message = "New Friend Rank!";
				break;
		}
		// Any other high score type leaves the message empty and hides the tag.
		if (message != string.Empty) {
			Initialize(message);
			Settings<SfxSettings>.Instance.PlaySound("InfoTag");
		} else {
			Hide();
		}
	}
	
	public void Flash() {
		StartCoroutine(DoFlash());
	}
	
	private IEnumerator DoFlash() {
		// Snaps the overlay to opaque white, fades its alpha by deltaTime each frame (about one
		// second in all), waits three seconds and repeats for as long as the coroutine runs.
		while (true) {
			whiteFlasher.color = Color.white;
			while (whiteFlasher.color.a > 0) {
				yield return false;
				whiteFlasher.color = new Color(1, 1, 1, whiteFlasher.color.a - Time.deltaTime);
			}
			yield return new WaitForSeconds(3);
		}
	}
}

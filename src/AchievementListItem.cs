/*
 * Draws one achievement row in a scrollable list and fades it in or out. Initialize picks one of
 * three looks from the current profile: earned (checkmark, changing name color, new tag if
 * recent), partly done (a counter counts up to the amount reached while a wedge sweeps to the
 * matching angle), or untouched (no checkmark or progress, both texts in the deactivated color).
 * SetActive, SetInactive and SetInvisible only record a list state. UpdateState turns that state
 * into an alpha target and lerp speed, and each UpdateDisplay call eases every listed text and
 * primitive toward that alpha.
 */
using UnityEngine;
using System.Collections;

public class AchievementListItem : ScrollableListItem {
	public Achievement achievement;
	public TextMesh achievementNameText;
	public TextMesh achievementDescriptionText;
	public Quad checkmark;
	
	//progress
	public GameObject progressSection;

	public Wedge progressWedge;
	public TextMesh topProgressText;
	public TextMesh bottomProgressText;
	public CountUpText progressText;
	
	//animation
	public GeometricPrimitive[] primitivesToUpdate;
	public GameObject newTag;
	public TextMesh[] textMeshesToUpdate;
	public TextColorChanger nameChanger;
	public Color activatedColor;
	public Color deactivatedColor;
	public float speed = 30.0f;
	
	float _alphaTarget = 1.0f;
	float _alphaLerpSpeed = .33f;
	
	public void Initialize(Achievement ach, AchievementInfo info) {
		achievement = ach;
		achievementNameText.text = ach.title;
		achievementDescriptionText.text = ach.description;
		// Every part is first set to its earned look, so each branch below only turns off what it
		// doesn't use, whatever an earlier call left behind.
		checkmark.renderer.enabled = true;
		progressSection.SetActive(true);
		achievementNameText.GetComponent<TextColorChanger>().enabled = true;
		achievementDescriptionText.color = activatedColor;
		newTag.SetActive(false);
		
		// The earned check comes first, so an earned achievement never shows progress even if info
		// still holds some.
		if (ProfileManager.GetCurrentProfile().CheckIfAchievementEarned(ach)) {
			progressSection.SetActive(false);
			// The new tag shows only when info appears in the profile's recent achievements.
			newTag.SetActive(ProfileManager.GetCurrentProfile().recentAchievements.IndexOf(info) != -1);
			nameChanger.useStaticColor = false;
			nameChanger.UpdateColor();
		} else if (info != null && info.progress > 0.0f) {
			// Progress is a fraction of max: progress 0.4 with max 25 gives a counter target of
			// 10, and the cast truncates, so 0.39 × 25 = 9.75 shows 9.
			ulong targetValue = (ulong)(info.progress * info.max);
			checkmark.renderer.enabled = false;
			
			progressText.SetTargetValue(targetValue);
			progressText.Play();
			
			bottomProgressText.text = info.max.ToString();
			
			nameChanger.useStaticColor = true;
			nameChanger.UpdateColor();
			StartCoroutine(AnimateWedge(info.progress));
		} else {
			progressSection.SetActive(false);
			checkmark.renderer.enabled = false;
			achievementNameText.GetComponent<TextColorChanger>().enabled = false;
			// The chained assignment puts both texts in the deactivated color, overriding the
			// activated color set above.
			achievementDescriptionText.color = achievementNameText.color = deactivatedColor;
		}
	}
	
	/// <summary>
	/// Active and Inactive both aim for full alpha. Invisible aims for 0 with lerp speed 1, so the
	/// next UpdateDisplay makes the item fully transparent in one step.
	/// </summary>
	public override void UpdateState() {
		// Resetting the speed first means that leaving Invisible fades back in gradually rather
		// than keeping speed 1.
		_alphaLerpSpeed = .33f;

		switch(_listItemState) {
		case ScrollableListItemState.Active:
			_alphaTarget = 1.0f;
			break;
		case ScrollableListItemState.Inactive:
			_alphaTarget = 1.0f;
			break;
		case ScrollableListItemState.Invisible:
			_alphaTarget = 0.0f;
			_alphaLerpSpeed = 1.0f;
			break;
		}
	}
	
	/// <summary>
	/// Each call moves alpha a fixed fraction of the remaining gap and keeps RGB. At speed .33 an
	/// alpha of 0 becomes about 0.33, 0.55, then 0.70, so it has to be called repeatedly to settle.
	/// </summary>
	public override void UpdateDisplay(bool updateImmediately = false) {
		Color nameTargetColor = new Color(achievementNameText.color.r, achievementNameText.color.g, achievementNameText.color.b, _alphaTarget);
		Color descriptionTargetColor = new Color(achievementDescriptionText.color.r, achievementDescriptionText.color.g, achievementDescriptionText.color.b, _alphaTarget);
		Color topProgressTargetColor = new Color(topProgressText.color.r, topProgressText.color.g, topProgressText.color.b, _alphaTarget);
		Color bottomProgressTargetColor = new Color(bottomProgressText.color.r, bottomProgressText.color.g, bottomProgressText.color.b, _alphaTarget);
		achievementNameText.color = Color.Lerp(achievementNameText.color, nameTargetColor, _alphaLerpSpeed);
		achievementDescriptionText.color = Color.Lerp(achievementDescriptionText.color, descriptionTargetColor, _alphaLerpSpeed);
		topProgressText.color = Color.Lerp(topProgressText.color, topProgressTargetColor, _alphaLerpSpeed);
		bottomProgressText.color = Color.Lerp(bottomProgressText.color, bottomProgressTargetColor, _alphaLerpSpeed);
		
		foreach(GeometricPrimitive prim in primitivesToUpdate) {
			Color targetColor = new Color(prim.color.r, prim.color.g, prim.color.b, _alphaTarget);
			prim.color = Color.Lerp(prim.color, targetColor, _alphaLerpSpeed);
		}
		
		foreach(TextMesh tm in textMeshesToUpdate) {
			Color targetColor = new Color(tm.color.r, tm.color.g, tm.color.b, _alphaTarget);
			tm.color = Color.Lerp(tm.color, targetColor, _alphaLerpSpeed);
		}
	}
	
	/// <summary>
	/// Nothing changes on screen until UpdateState and then UpdateDisplay run.
	/// </summary>
	public override void SetActive() {
		_listItemState = ScrollableListItemState.Active;
	}
	
	public override void SetInactive() {
		_listItemState = ScrollableListItemState.Inactive;
	}
	
	public override void SetInvisible() {
		_listItemState = ScrollableListItemState.Invisible;
	}

	/// <summary>
	/// Sweeps from 0 to progress × 360 degrees at speed degrees per second. For example, progress
	/// 0.25 stops at 90, reached after 3 seconds at the default speed of 30.
	/// </summary>
	private IEnumerator AnimateWedge(float progress) {
		float toDegree = Mathf.Clamp(progress * 360f, 0f, 360f);
		progressWedge.toAngle = 0.0f;
		
		while(progressWedge.toAngle < toDegree) {
			// Growth pauses while the wedge is fully transparent, so a faded-out item picks up its
			// sweep once it is visible again.
			if (progressWedge.color.a > 0f) {
				progressWedge.toAngle += Time.deltaTime * speed;
				
				// Clamping stops the last frame's step from overshooting, which also ends the
				// loop.
				if (progressWedge.toAngle > toDegree) {
					progressWedge.toAngle = toDegree;
				}
			}
			// Yields once per frame so the sweep advances with frame time.
			yield return false;
		}
	}
}

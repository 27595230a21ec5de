/*
 * Radio-button picker for the profile's start track, with the labels shown on a horizontal strip.
 * The strip slides so that the chosen label sits at a fixed holder point. Initialize marks the
 * profile's start track as active and lays the labels out side by side. It then sets availability
 * and the subheader message. A press stores the active button's track as the start track,
 * refreshes availability and plays that track. Each availability refresh restarts the slide
 * animation toward the active label, which fades and shrinks labels by their distance from the
 * holder.
 */
using UnityEngine;
using System.Collections;

public class MusicSelection : RadioButtons
{
	public TextMesh subheader;
	public string allTracksPurchasedMessage;
	public string moreTracksAvailableMessage;

	public Transform textSliderHolder;
	public Transform textSlider;
	public float textBuffer = 2.0f;

	public float slideTime = 0.5f;
	public float charDisplaySize = 1.25f;
	public float charHiddenSize = 0.4f;
	public float maxDistanceStep = 50.0f;

	private PlayerProfile _profile
	{
		get
		{
			return ProfileManager.GetCurrentProfile();
		}
	}

	public override void Initialize()
	{
		// A button is matched by its data intValue, which is taken to be a track number.
		int startTrack = _profile.GetStartTrack();

		foreach (RadioButton rb in radioButtons)
		{
			if (startTrack == rb.data.intValue)
			{
				_activePosition = rb;
				rb.SetActive();
			}
			else
			{
				rb.SetInactive();
			}
			rb.HideText();
		}
		// With no match the first button is taken, as the slider arrangement below needs one.
		if (_activePosition == null)
		{
			Debug.Log("No start track match was found.");
			_activePosition = radioButtons[0];
		}

		ArrangeTextSlider();
		// Runs after ArrangeTextSlider because it starts the slide toward the active label's
		// laid-out position.
		UpdateButtonAvailability();

		ResetDisplay();
		_isInitialized = true;

		if (_profile.CheckIfAllTracksPurchased())
		{
			subheader.text = allTracksPurchasedMessage;
		}
		else
		{
			subheader.text = moreTracksAvailableMessage;
		}
	}

	public override void OnButtonPressed()
	{
		SetStartTrack();
		UpdateButtonAvailability();
		Settings<MusicSettings>.Instance.PlaySong(_profile.GetStartTrack());
	}

	private void SetStartTrack()
	{
		_profile.SetStartTrack(_activePosition.data.intValue);
	}

	public void UpdateButtonAvailability()
	{
		int availableTrackCount = _profile.GetAvailableTrackCount();
		foreach (RadioButton rb in radioButtons)
		{
			rb.CheckActive();
			// Track numbers below the available count are open, so a count of 3 makes tracks 0, 1
			// and 2 available.
			if (rb.data.intValue < availableTrackCount)
			{
				rb.MakeAvailable();
			}
			else
			{
				rb.MakeUnavailable();
			}
		}
		AnimateTextSlider(_activePosition);
	}

	/// <summary>
	/// Places the labels left to right from x = 0, with centres spaced by half of each label's
	/// width plus textBuffer. Labels 4 and 6 wide with a buffer of 2 put the second centre at 2 + 2
	/// + 3 = 7. The strip is then shifted so the active label sits on the holder.
	/// </summary>
	private void ArrangeTextSlider()
	{
		float xPos = 0.0f;
		for (int i = 0; i < radioButtons.Length; i++)
		{
			RadioButton rb = radioButtons[i];
			Vector3 locPos = rb.text.transform.localPosition;
			rb.text.transform.localPosition = new Vector3(xPos, locPos.y, locPos.z);
			
			if (i < radioButtons.Length - 1)
			{
				RadioButton rbNext = radioButtons[i + 1];
				xPos += rb.text.renderer.bounds.size.x / 2.0f + textBuffer + rbNext.text.renderer.bounds.size.x / 2.0f;
			}
		}
		textSlider.transform.position = textSliderHolder.transform.position - _activePosition.text.transform.localPosition;
	}

	private void AnimateTextSlider(RadioButton rb)
	{
		// The coroutine is stopped and started by name, which Unity requires for stopping by
		// string, so only one slide runs at a time.
		StopCoroutine("SlideText");
		Vector3 targetPosition = textSliderHolder.transform.position - rb.text.transform.localPosition;
		StartCoroutine("SlideText", targetPosition);
	}

	private IEnumerator SlideText(Vector3 targetPosition)
	{
		float time = 0.0f;
		float duration = slideTime;
		float maxCharSize = charDisplaySize;
		float minCharSize = charHiddenSize;
		float maxDistanceStep = this.maxDistanceStep;

		while(time < duration) {
			// Each frame lerps from the current position by time/duration, so the strip eases in
			// and then snaps to the target when the time runs out.
			float step = time / duration;

			textSlider.transform.position = Vector3.Lerp(textSlider.position, targetPosition, step);

			time += Time.deltaTime;
			
			foreach (RadioButton rb in radioButtons)
			{
				Color clear = new Color(rb.text.color.r, rb.text.color.g, rb.text.color.b, 0);

				// The fade depends on distance from the holder. At 25 units with maxDistanceStep
				// 50 the step is 0.5, giving half alpha and a size midway between the hidden and
				// displayed sizes. Past 50 the step goes negative, and both lerps clamp it to 0.
				float distanceFromCenter = Mathf.Abs(Vector3.Distance(rb.text.transform.position, textSliderHolder.position));
				float distanceStep = 1.0f - distanceFromCenter / maxDistanceStep;
				// Lerps from the label's availability colour, so a label that comes back to the
				// centre shows again.
				rb.text.color = Color.Lerp(clear, rb.isAvailable ? rb.availableColor : rb.unavailableColor, distanceStep);
				rb.text.characterSize = Mathf.Lerp(minCharSize, maxCharSize, distanceStep);
			}
			yield return 0;
		}
		textSlider.transform.position = targetPosition;
	}
}

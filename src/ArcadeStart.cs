using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Types a boot checklist one line at a time, then plays the winners animation and loads the menu
/// scene.
/// </summary>
public class ArcadeStart : MonoBehaviour {
	public TextMesh text;
	public Animation winners;
	public float lineDisplayTime;
	public AudioSource sfx;
	public string sceneToLoad;

	public MusicSettings musicManager;

	/// <summary>
	/// Leading newline and trailing space make the first and last printed lines blank.
	/// </summary>
	string displayText = "\nwork ram\tOK\npills ram\tOK\ncolor ram\tOK\nparticles\tOK\ndubstep\tOK\naggressive\tGO\n ";
	string[] lines;

	string currentDisplay = string.Empty;
	int currentLine = 0;
	float currentTime = 0f;
	bool playedSfx = false;
	AsyncOperation loadOp;
	bool isLoaded = false;
	
	List<GameObject> menuCameras;

	void Awake() {
		Screen.lockCursor = true;
		lines = displayText.Split(new string[] { "\r\n", "\n" }, System.StringSplitOptions.None);
	}

	// Update is called once per frame
	void Update () {
		text.text = currentDisplay;

		// only start displaying winners once the boot sequence is ready
		if (currentLine < lines.Length) {
			currentTime -= Time.deltaTime;
			if (currentTime <= 0f) {
				currentDisplay += lines[currentLine] + "\r\n";
				// Each line waits lineDisplayTime plus up to 0.9 seconds extra, for an uneven
				// typing feel.
				currentTime = lineDisplayTime + Random.value * .9f;
				currentLine++;
			}
		// Finished, play the winners animation, then load the next scene
		} else {
			// playedSfx makes the sound, animation and text hiding happen once.
			if (!playedSfx) {
				sfx.Play();
				playedSfx = true;
				winners.Play();
				text.renderer.enabled = false;
			}
			// isLoaded guards against calling LoadLevel again on later frames before the scene
			// switches.
			if (!winners.isPlaying && !isLoaded) {
				isLoaded = true;
				Application.LoadLevel(sceneToLoad);
			}
		}
	}
}

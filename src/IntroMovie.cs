using UnityEngine;
using System.Collections;

public class IntroMovie : MonoBehaviour {

	public	string			standaloneMovieName;
	public	string			iOSMovieFileName;
	public	string			nextScene;

	private GUITexture		_movieDisplayTexture;
	private	MovieTexture	_movieTexture;
	private	AudioSource		_movieAudioSource;
	private bool			_loadIsInitialized;
	private bool			_isMovieStarted;

	void Start () {
		_movieDisplayTexture = gameObject.GetComponent<GUITexture>();

		if (_movieDisplayTexture == null) {
			_movieDisplayTexture = gameObject.AddComponent<GUITexture>();
		}

		_movieAudioSource    = gameObject.GetComponent<AudioSource>();

		if (_movieAudioSource == null) {
			_movieAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		// A texture preassigned in the inspector is played directly and the Resources lookup and
		// scene change are skipped.
		if (_movieDisplayTexture.texture != null) {
			//if you've set a movie texture in the editor, we assume you are hacking it.
			_movieTexture = _movieDisplayTexture.texture as MovieTexture;
			_movieTexture.Play();
		} else {
			_movieTexture = Resources.Load("movies/" + standaloneMovieName) as MovieTexture;

			if (_movieTexture != null) {
				//disable all objects before we start playing the movie
				//i'm paranoid about ios performance
				foreach(Transform child in transform) {
					child.gameObject.SetActive(false);
				}

				// The display stays hidden until resized in InitializeMovie so the first frame
				// never appears at the wrong size.
				_movieDisplayTexture.enabled = false;
				_movieDisplayTexture.texture = _movieTexture;
				_movieAudioSource.clip       = _movieTexture.audioClip;

				Screen.showCursor = false;

				StartCoroutine(InitializeMovie());
			}
			else {
				// No movie under Resources/movies means going straight to the next scene.
				Application.LoadLevel(nextScene);
			}
		}
	}

	IEnumerator InitializeMovie() {
		// Waits a second before resizing and playing the movie.
		yield return new WaitForSeconds(1.0f);
		
		//resize the movie for any aspect ratio before we start playing
		ResizeMovieToFitScreen();

		//start playing the movie. we will manually disable the intro later
		_movieDisplayTexture.enabled = true;
		_movieTexture.Play();
		_movieAudioSource.Play();
		
		//initialize all other children after we've initialized the movie
		foreach(Transform child in transform) {
			child.gameObject.SetActive(true);
		}

		_isMovieStarted = true;
	}

	void Update() {
		if (_isMovieStarted) {
			// Any key stops both streams; the check below then finishes the intro.
			if (Input.anyKey) {
				_movieTexture.Stop();
				_movieAudioSource.Stop();
			}

			// The intro ends when either video or audio stops, whichever comes first.
			if (!_movieTexture.isPlaying || !_movieAudioSource.isPlaying) {
				_movieDisplayTexture.texture = null;
				_movieAudioSource.clip = null;

				// Guards against loading the next scene more than once while this object lingers
				// during the load.
				if (!_loadIsInitialized) {
					_loadIsInitialized = true;
					Application.LoadLevel(nextScene);
				}
			}
		}
	}

	void ResizeMovieToFitScreen() {
		int screenWidth  = Screen.width;
		int screenHeight = Screen.height;

		float movieWidth   = 0;
		float movieHeight  = 0;
			
		// At 16:9 or wider only the height inset is computed; narrower screens get only a width
		// inset.
		if ((float)screenWidth/screenHeight >= (16/9f)) {
			// Height is negative inset: the screen height minus the height the movie takes at full
			// screen width.
			movieHeight = -(screenHeight - Screen.width/(_movieTexture.width/(float)_movieTexture.height));

			float dy = (-screenHeight - movieHeight)/2;		

			_movieDisplayTexture.pixelInset = new Rect(screenWidth/2, dy, movieWidth, movieHeight);
		}
		else {
			movieWidth = -(screenWidth - screenHeight * (_movieTexture.width/(float)_movieTexture.height));

			float dx = (screenWidth - movieWidth)/2;

			_movieDisplayTexture.pixelInset = new Rect(dx, -screenHeight/2, movieWidth, movieHeight);

		}
	}
}

/*
 * Freezes the screen and flashes white, then fades back while the music leaves slow motion. Start
 * destroys any earlier instance, hides both quads and, in play mode only, runs DoFlash. DoFlash
 * grabs the rendered frame into the static texture, shows the frozen copy under the flash, and
 * after flashbangLength lowers opacity from 1 to 0 over recoverTime. Update turns opacity into
 * alpha on both quads each frame, in edit mode too. Destruction, early or not, ends the
 * achievement event and resets slow motion.
 */
using System.Collections;
using UnityEngine;

// This class will run whether or not it is in the editor view.
// This is important to keep in mind when causing events to take place. 
[ExecuteInEditMode]
public class FlashbangEffect : MonoBehaviour
{
	public Quad flash;
	public Quad copy;

	[Range(0, 1)]
	public float opacity;

	public static Texture2D tex;
	
	public float flashbangLength = 2;
	public float recoverTime = 2;
	public static FlashbangEffect instance;
	
	private float _time = 0;
	private MusicSettings _music;

	Rect screenRect
	{
		get
		{
			return Settings<GlobalHudSettings>.Instance.screenSettings.GetScreenRectInPixels();
		}
	}


	void Start()
	{
		if(instance != null)
			Destroy(instance.gameObject);
	
		instance = this;
		
		_music = Settings<MusicSettings>.Instance;
		
		copy.renderer.enabled = false;
		flash.renderer.enabled = false;
		
		if(tex == null)
		{
			tex = new Texture2D((int)screenRect.width,(int)screenRect.height);
		}
		
		opacity = 1;
		
		// don't bother if the game isn't live
		if(Application.isPlaying)
		{
			StartCoroutine("DoFlash");
		}
	}
	
	void Update()
	{
		Color f = flash.color;
		
		// The flash fades twice as fast as the copy and is gone by half opacity: opacity 0.75
		// gives alpha 0.5, and 0.5 or less gives 0.
		if(opacity > .5f)
		{
			f.a = (opacity*2.0f) - 1;
		}
		else
		{
			f.a = 0;
		}

		flash.color = f;
		
		f = copy.color;
		f.a = opacity;
		
		copy.color = f;
	}

	IEnumerator DoFlash()
	{
		// ReadPixels has to wait until the frame has finished rendering, or it would capture an
		// incomplete buffer.
		yield return new WaitForEndOfFrame();

		Rect rect = screenRect;

		rect.y = 0;
		tex.ReadPixels(rect,0,0);
		tex.Apply();
		copy.renderer.material.mainTexture = tex;

		copy.renderer.enabled = true;
		flash.renderer.enabled = true;

		Settings<SfxSettings>.Instance.PlaySound("Flashbang");

		yield return new WaitForSeconds(.1f);
		_music.Flashbang();
		
		yield return new WaitForSeconds(flashbangLength-.1f);

		_time = recoverTime;

		while(_time > 0)
		{
			// ratio runs from 1 down to 0, so opacity follows it. Below 0.5 the music lerp gets
			// ratio*2, also heading from 1 to 0.
			float ratio = _time / recoverTime;
			
			opacity = Mathf.Lerp(0, 1, ratio);

			if (ratio < .5)
			{
				_music.LerpToSlowMoOff(ratio*2);
			}
			
			_time -= Time.deltaTime;
				
			yield return true;
		}

		_music.ResetSlowMo();
		
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Runs when a newer flashbang replaces this one too, so slow motion is reset even if DoFlash
	/// never finished.
	/// </summary>
	void OnDestroy()
	{
		StopCoroutine("DoFlash");
		Settings<GlobalReferenceSettings>.Instance.game.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.FlashbangEnd);
		_music.ResetSlowMo();
	}
}

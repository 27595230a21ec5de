/*
 * Sizes, colours and UV-maps two quads that fill the left and right letterbox areas beside a
 * centred viewport. It fades them in or out to follow the profile's video panel setting. Geometry
 * is recomputed every frame, or only when the camera aspect changes. Panel toggling starts one
 * second after Start. From then on, Update compares the profile flag with the last value seen and
 * restarts the fade coroutine on any change.
 */
using UnityEngine;
using System.Collections;

public class LetterboxRenderController : MonoBehaviour {
	public Camera cam;
	public Quad letterboxRenderLeft;
	public Quad letterboxRenderRight;
	public bool shouldLiveUpdate;
	public bool useAutoScreenGap;
	public bool shouldAutoAdjustHeight;
	public float screenGap;
	public float heightPercentage;
	public float alpha;
	public float quadFadeTime = .5f;

	private Rect _viewportRect
	{
		get { return Settings<GlobalHudSettings>.Instance.screenSettings.GetLetterboxViewportRect(); }
	}

	private float _heightPercentage;
	private GameObject _videoPanelCamera
	{
		get { return Settings<GlobalReferenceSettings>.Instance.videoPanelCamera.gameObject; }
	}
	private float _lastAspect;
	private bool _ready;
	private bool _lastActiveState;

	private void Start () {
		UpdateCycle();
		StartCoroutine(DoDelayedToggle());
	}
	
	private void Update ()
	{
		if (shouldLiveUpdate)
		{
			UpdateCycle();
		}
		else
		{
			// Compares against the aspect stored on the previous frame, so a resize triggers a
			// single recompute.
			if (_lastAspect != cam.aspect)
				UpdateCycle();
			
			_lastAspect = cam.aspect;
		}

		// Profile changes are ignored until DoDelayedToggle has run.
		if (!_ready) return;
		CheckPanelActivation();
	}

	private IEnumerator DoDelayedToggle()
	{
		yield return new WaitForSeconds(1f);
		_ready = true;
		TogglePanels();
	}

	private void CheckPanelActivation()
	{
		// _lastActiveState starts false. With the profile flag on, the first check after the
		// delayed toggle therefore sees a change and restarts the activation fade from the current
		// colour.
		bool currentState = ProfileManager.GetCurrentProfile().showVideoPanels;
		
		if (_lastActiveState != currentState)
			TogglePanels();

		_lastActiveState = currentState;
	}

	private void TogglePanels()
	{
		// Stopping all coroutines also stops a fade's nested FadePanelsToColor, so a toggle in
		// mid-fade starts the new fade from whatever colour the quads show now. When
		// DoDelayedToggle calls this as its last step, it stops that coroutine too.
		StopAllCoroutines();
		
		if (ProfileManager.GetCurrentProfile().showVideoPanels)
		{
			StartCoroutine(ActivatePanels());
		}
		else
		{
			StartCoroutine(DeactivatePanels());
		}
	}
	
	private void ShowPanels()
	{
		_videoPanelCamera.SetActive(true);
		letterboxRenderLeft.renderer.enabled = letterboxRenderRight.renderer.enabled = true;
	}
	
	private void HidePanels()
	{
		letterboxRenderLeft.renderer.enabled = letterboxRenderRight.renderer.enabled = false;
		_videoPanelCamera.SetActive(false);
	}
	
	private void ChangePanelColors(Color newColor)
	{
		letterboxRenderLeft.color = letterboxRenderRight.color = newColor;
	}
	
	private Color GetCurrentPanelColor()
	{
		return letterboxRenderLeft.color;
	}

	private IEnumerator ActivatePanels()
	{
		ShowPanels();
		Color oldColor = GetCurrentPanelColor();
		Color newColor = new Color(1, 1, 1, alpha);
		yield return StartCoroutine(FadePanelsToColor(oldColor, newColor));
	}

	private IEnumerator DeactivatePanels()
	{
		// The renderers are turned on first so the fade-out is visible. Only after the fade ends
		// are they and the video panel camera disabled.
		ShowPanels();
		yield return StartCoroutine(FadePanelsToColor(GetCurrentPanelColor(), Color.clear));
		HidePanels();
	}
	
	private IEnumerator FadePanelsToColor(Color oldColor, Color targetColor)
	{
		float timer = 0;
		// The Lerp factor is timer/time. With quadFadeTime 0.5, the colour is halfway after 0.25
		// s. A time of 0 skips the loop. The final call sets the exact target, because the last
		// factor used inside the loop is below 1.
		float time = quadFadeTime;

		while(timer < time)
		{
			Color newColor = Color.Lerp(oldColor, targetColor, (timer / time));
			ChangePanelColors (newColor);
			yield return 0;
			timer += Time.deltaTime;
		}

		ChangePanelColors(targetColor);
	}

	private void UpdateCycle()
	{
		UpdateRenderQuadHeight();
		UpdateRenderQuadSize();
		UpdateRenderQuadColor();
		UpdateRenderQuadUVs();
	}

	private void UpdateRenderQuadHeight()
	{
		float aspectRatio = cam.aspect;
		float endSlope = 1.06816649f;
		float endYIntercept = -.70994097f;
		
		// When auto-adjusting, the height is linear in the aspect: 16:9 (1.778) gives about 1.189,
		// and 4:3 gives about 0.714.
		_heightPercentage = shouldAutoAdjustHeight ? (aspectRatio * endSlope) + endYIntercept : heightPercentage;
	}

	private void UpdateRenderQuadSize()
	{
		float viewportDepth = 0.5f;

		Vector3 viewportLeftEdge = cam.ViewportToWorldPoint(new Vector3(0, _heightPercentage, viewportDepth));
		Vector3 viewportRightEdge = cam.ViewportToWorldPoint(new Vector3(1, _heightPercentage, viewportDepth));
		Vector3 letterboxViewportLeftEdge = cam.ViewportToWorldPoint(new Vector3(_viewportRect.left, 0, viewportDepth));
		// The quads sit at the viewport's left and right edges, at height _heightPercentage. Each
		// is as wide as the stretch from the screen's left edge to the letterbox rect's left edge,
		// scaled by 1.001. Each is as tall as the full screen width divided by the letterbox
		// rect's aspect.
		float actualDisplayRatio = _viewportRect.width / _viewportRect.height;
		float maxWidth = viewportRightEdge.x - viewportLeftEdge.x;
		float actualWidth = letterboxViewportLeftEdge.x - viewportLeftEdge.x;
		float maxHeight = maxWidth / actualDisplayRatio;

		letterboxRenderLeft.transform.position = viewportLeftEdge;
		letterboxRenderRight.transform.position = viewportRightEdge;
		letterboxRenderLeft.size = letterboxRenderRight.size = new Vector2( actualWidth * 1.001f, maxHeight );
	}
	
	private void UpdateRenderQuadColor()
	{
		Color oldColor = letterboxRenderLeft.color;
		// Keeps the current RGB and forces alpha to the alpha field. With shouldLiveUpdate on,
		// this runs every frame alongside any fade.
		Color color = new Color( oldColor.r, oldColor.g, oldColor.b, alpha );
		
		letterboxRenderLeft.color = letterboxRenderRight.color = color;
	}
		
	private void UpdateRenderQuadUVs()
	{
		if (useAutoScreenGap)
			screenGap = _viewportRect.width;
		
		// screenGap is the fraction of the width taken by the centre. With 0.75, xDif is 0.125, so
		// the left quad tiles the first 12.5% of the texture. The right quad, offset to 0.875,
		// tiles the last 12.5%. The left quad's offset is not set here.
		float xDif = (1 - screenGap) / 2;
		Vector2 leftTiling = new Vector2(xDif, 1);
		letterboxRenderLeft.uvTiling = leftTiling;
			
		Vector2 rightOffset = new Vector2(1 - xDif, 0);
		Vector2 rightTiling = new Vector2(1 - rightOffset.x, 1);
		letterboxRenderRight.uvOffset = rightOffset;
		letterboxRenderRight.uvTiling = rightTiling;
	}
}

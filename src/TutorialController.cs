using UnityEngine;
using System.Collections;

/// <summary>
/// Runs a looping tutorial demo with two pills, their fragments and effects, and records when the
/// player presses any key or the left mouse button. Enabling the object resets the pills through a
/// coroutine and sends PlayAnimations to sibling components. ExplodePills swaps the pills for
/// fragments, plays effects and a points popup, and broadcasts ExplodePill. ShieldReaction hides
/// the first pill, spawns an impact marker tracking the second, and plays the shield effects.
/// StartTutorial and StopTutorial toggle the object; stopping also clears the completion flag.
/// </summary>
public class TutorialController : MonoBehaviour {

	public GameObject pill1;
	public GameObject pill2;
	
	public GameObject frag1;
	public GameObject frag2;
	
	public ImpactImminent impactImminentPrefab;
	
	// fx lists
	public GameObject fx1;
	
	public PointsPopup popup;
	
	// particle renderers that need to be disabled for shield reset
	public ParticleRenderer[] pRenderers;
	
	// particle system of shield fx
	public GameObject shieldCollisionFx;
	

	
	private ImpactImminent currentImpact;
	private Vector3 popupLocalPosition;
	
	private bool _tutorialComplete = false;
	public bool tutorialComplete 
	{
		get { return _tutorialComplete; }
		set { _tutorialComplete = value; }
	}
	
	// Use this for initialization
	void Start () {
		// Remembers the popup's starting place so every explosion replays it from the same spot.
		popupLocalPosition = popup.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
	 	CheckIfTutorialComplete();
	}
	
	void OnEnable () {
		ResetPills();
		
		// SendMessage is called without DontRequireReceiver, so a missing PlayAnimations receiver
		// makes Unity log an error.
		SendMessage("PlayAnimations"); // have to separate this out because it requires another script
	}
	
	void ExplodePills () {
		// These renderers stay off until DoReset turns them back on 0.35 seconds after the next
		// reset.
		foreach(ParticleRenderer r in pRenderers) {
			r.enabled = false;
		}
		
		pill1.SetActive(false);
		pill2.SetActive(false);
		frag1.SetActive(true);
		frag2.SetActive(true);
			
		ParticleSystem[] fx = fx1.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem fxItem in fx) {
			fxItem.Play ();
		}
		
		// Points Popup
		popup.transform.localPosition = popupLocalPosition;
		popup.SetDisplayAndPlay(0, "100", string.Empty);
		
		// Reaches this object and all of its children, such as TutorialPillExplode.ExplodePill.
		BroadcastMessage("ExplodePill", SendMessageOptions.DontRequireReceiver);
	}
	
	public void ShieldReaction() {
		pill1.SetActive(false);		
		
		// The impact marker is parented here, and the next DoReset destroys it.
		currentImpact = Instantiate(impactImminentPrefab) as ImpactImminent;
		currentImpact.thingToTrack = pill2;
		currentImpact.transform.parent = transform;
		
		ParticleSystem[] fx = shieldCollisionFx.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem fxItem in fx) {
			fxItem.Play ();
		}
	}
	
	public void ShieldResetPill() {
		pill2.SetActive(false);
		
		foreach(ParticleRenderer r in pRenderers) {
			r.enabled = false;
		}
	}
	
	void ResetTutorial() {
		tutorialComplete = false;
	}
	
	void ResetPills() {
		StartCoroutine(DoReset());
	}
		
	IEnumerator DoReset() {
		// Children restore their pieces before the pills are reactivated.
		BroadcastMessage("ResetPill", SendMessageOptions.DontRequireReceiver);
		pill1.SetActive(true);
		pill2.SetActive(true);
		frag1.SetActive(false);
		frag2.SetActive(false);
		
		if(currentImpact) { 
			if(currentImpact.gameObject)
				Destroy(currentImpact.gameObject);
		}
		
		// Renderers come back only after this delay.
		yield return new WaitForSeconds(0.35f);
		
		foreach(ParticleRenderer pRenderer in pRenderers) {
			pRenderer.enabled = true;
		}
		
		yield break;
	}
	
	public void CheckIfTutorialComplete () {
		if(Input.anyKeyDown || Input.GetMouseButtonDown(0))
			tutorialComplete = true;
	}
	
	public void StartTutorial () {
		gameObject.SetActive(true);
	}
	
	public void StopTutorial () {
		// Deactivating stops Update and this object's coroutines, so no more input is checked
		// after stopping.
		gameObject.SetActive(false);
		ResetTutorial();
	}

}

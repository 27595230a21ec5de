/*
 * Per-pill component for pooled pills. It holds the colour, the tablet and anti-powerup flags,
 * bomb and firework state, and a pattern id. Removal goes through Kill, which deactivates the
 * object and reports to the GameManager given by SetManager. A bomb's Explode clears or
 * chain-detonates neighbours within bombRadius, with chained bombs going off after bombChainTime.
 * Update turns upward-moving off-screen pills back down, which needs the manager to be set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {

	public int colorId;
	public Material[] colorMaterials;
	public bool isTablet;
	public bool isAntiPowerup;
	public FlareEffect flare;
	public bool killsPeople = false;
	public bool explody = false;
	public GameObject explodyEffect;
	
	/// <summary>
	/// The frag effect is looked up once on first use and cached.
	/// </summary>
	public TriggerFragFx fragFx {
		get {
			if(_fragFx == null) _fragFx = GetComponent<TriggerFragFx>();
			return _fragFx;
		}
	}
	
	TriggerFragFx _fragFx;
	
	private bool _isFirework = false;
	/// <summary>
	/// Clears exploded so a reused pill can blow up again, and shows or hides the bomb effect to
	/// match.
	/// </summary>
	public void SetExplody(bool nowSplody) {
		exploded = false;
		explody = nowSplody;
		if (explodyEffect != null)
			explodyEffect.SetActive(explody);
		if (explodyEffect == null && nowSplody)
			Debug.Log("EXPLODY NULL ON A BOMB PILL!");
	}
	
	public void SetFirework() {
		_isFirework = true;
		SetExplody(true);
	}
	
	public void SetColor(int id){
		colorId = id;
		
	}
	
	public void SetManager(GameManager g){
		myManager = g;
	}
	
	public void KillEnemies(){
		Kill();
	}

	private ulong _patternId;
	/// <summary>
	/// Guards Explode so one bomb blows up at most once per arming.
	/// </summary>
	private bool exploded = false;
	private GameManager myManager;
	
	void Start() {
		
	}
	
	/// <summary>
	/// Pooled pills come back enabled: collisions restored, no firework, and pattern id reset to
	/// ulong.MaxValue, which means no pattern.
	/// </summary>
	void OnEnable() {
		exploded = false;
		_isFirework = false;
		collider.enabled = true;
		_patternId = ulong.MaxValue;
	}
	
	public void OnCollisionEnter(Collision col) {
		// A disabled component emits no wall particles.
		if (!enabled) return;
		SendMessageUpwards("EmitWallPillParticles", col.contacts);
	}
	
    public void Explode(){
		// exploded is set before neighbours are touched, so a chain that reaches this pill again
		// cannot trigger a second blast.
		if(myManager != null && explody && !exploded) { 
			exploded = true;
			if (_isFirework) {
				ExplodeAsFirework();
				return;
			}
			myManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.KillBomb);
			myManager.BigSplosion(transform.position, colorId);
			float explodeRadius = GameSettings.getSettings().bombRadius;
			// Only active neighbours count. Visible bombs chain when bombChain is on, and
			// everything else is destroyed at once with colourful effects. With bombsGiveFrags,
			// each neighbour also scores as a same-colour hit.
			foreach(Enemy b in myManager.AllEnemiesInArea(transform.position,  explodeRadius, this.gameObject)){
				if(b.gameObject.activeSelf){
					if(b.explody && GameSettings.getSettings().bombChain && b.renderer.isVisible) {
						myManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.BombChain);
						b.DelayedExplosion();
					}
					else {
						myManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.BombKill);
						b.DestroyForReprieve(true);
					}
					
					if(GameSettings.getSettings().bombsGiveFrags)
						myManager.ReportSameColorEnemyHit(b.colorId, b.transform.position, b.transform.position, true, true);
				}
			}
			// Disarming here makes a later DelayedExplosion on this pill return at once.
			explody = false;
		}
	}
	
	/// <summary>
	/// Same neighbour handling as a bomb, but without achievement events. Every neighbour is
	/// reported as a hit with both flags false, and afterwards a random powerup effect fires and a
	/// tablet firework spawns.
	/// </summary>
	private void ExplodeAsFirework() {
		myManager.BigSplosion(transform.position, colorId);
		float explodeRadius = GameSettings.getSettings().bombRadius;
		foreach(Enemy b in myManager.AllEnemiesInArea(transform.position,  explodeRadius, this.gameObject)){
			if(b.gameObject.activeSelf) {
				if(b.explody && GameSettings.getSettings().bombChain && b.renderer.isVisible) {
					b.DelayedExplosion();
				}
				else {
					b.DestroyForReprieve(true);
				}
				myManager.ReportSameColorEnemyHit(b.colorId, b.transform.position, b.transform.position, false, false);
			}
		}
		SendMessage("ActivateRandomPowerupEffect");
		explody = false;
		
		myManager.enemies.SpawnTabletFirework(transform);
	}
	
	public void DelayedExplosion() {
		if (!explody) return;
		StartCoroutine(WaitThenExplode());
	}
	
	/// <summary>
	/// Unity stops coroutines when their object is deactivated, so a chained bomb that is killed
	/// during the wait never goes off.
	/// </summary>
	IEnumerator WaitThenExplode() {
		yield return new WaitForSeconds(GameSettings.getSettings().bombChainTime);
		Explode();
		DestroyForReprieve(true);
	}
	
	public void Kill(){
		// The renderer is re-enabled before deactivation so that the pooled pill is visible when
		// it is reused.
		renderer.enabled = true;
		gameObject.SetActive(false);
		if(myManager != null )
			myManager.ReportEnemyDied(this);
	}
	
	public void DestroyForReprieve(bool isColorful){
		// The destruction is reported only for an active pill. Colourless effects appear 2 units
		// above it. Kill runs in either case.
		if(myManager != null && gameObject.activeSelf) {
			
			myManager.ReportDestroyedForReprieve(
				fragFx,
				transform.position + ((isColorful)?Vector3.zero:(Vector3.up*2))
				,isColorful, colorId);
	
		}
		Kill();
	}
	
	public void DestroyWithoutEffects(bool isColorful){
		Kill();
	}

	/// <summary>
	/// Each frame while unseen and rising, the velocity is replaced with a downward one. For
	/// example, pillForce 500 gives x in [-5, 5] and y = -5. A random spin is added as well.
	/// </summary>
	void Update(){
		if(!renderer.isVisible){
			if(rigidbody.velocity.y > 0){
				float initialForce = GetInitialForce();
				rigidbody.velocity = new Vector3(Random.Range(-initialForce / 100.0f, initialForce / 100.0f), initialForce / -100.0f, 0.0f);
				rigidbody.AddTorque(Vector3.left*Random.Range(-initialForce*GameSettings.getSettings().sideForceMax, initialForce*GameSettings.getSettings().sideForceMax)
				                    			+Vector3.forward*Random.Range(-initialForce, initialForce));
			}
		}
	}
			
	private float GetInitialForce() {
		return myManager.pillForce;
	}

	public void AttachVisualizer(VisManager v) {
		if (flare != null) flare.AttachVisualizer(v);
	}

	public ulong GetPatternId() {
		return _patternId;
	}
	
	public void SetPatternId(ulong id) {
		_patternId = id;
	}
	
	public GameManager GetManager() {
		return myManager;
	}
}

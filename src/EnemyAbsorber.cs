/*
 * Resolves a single click. DetectEnemies sphere-casts along +z with intakeRadius and picks the
 * nearest hit that carries an Enemy, Powerup or CreditBubble. It classifies that hit and
 * dispatches it to the matching handler. Pill and tablet hits go through BlastEnemy, which scores
 * them as same-colour or different-colour, fires bombs and reports pattern kills. Powerups are
 * activated through PowerupSettings, and credit bubbles receive OnCursorDown.
 */
using UnityEngine;

public class EnemyAbsorber : MonoBehaviour {
	
	public int colorId;
	public int playerId;
	
	public LayerMask layers;
	public GameManager gameManager;
	
	public float translationDelta = 1f;
	public float liveTime = 0.3f;
	
	public void DetectEnemies()
	{
	    // Starting 10 units back on z with infinite length catches anything on the click's line
	    // within intakeRadius, whatever its depth.
	    RaycastHit[] hits = Physics.SphereCastAll(transform.position + Vector3.forward*-1f*10f, GameSettings.getSettings().intakeRadius, Vector3.forward, Mathf.Infinity);
		GameObject closestGo = null;
		float closestDistance = float.MaxValue;
		// A miss is reported only when nothing is hit. If the cast hits only objects that are not
		// targets, nothing is reported at all.
		if (hits.Length == 0)
		{
			gameManager.ReportMiss(transform.position);
		}

        // find the closest enemy
		foreach(RaycastHit hit in hits){
			if(hit.transform.gameObject.GetComponent<Enemy>() != null || hit.transform.gameObject.GetComponent<Powerup>()!=null || hit.transform.gameObject.GetComponent<CreditBubble>()!=null) {
                // Nearness is the 3D distance from the absorber to each hit object's centre; a
                // later hit wins only if it is strictly closer.
                float distance = Vector3.Distance(hit.transform.position, transform.position);
                if( distance < closestDistance)
                {
                    closestGo = hit.transform.gameObject;
                    closestDistance = distance;
                }
			}
		}
		
		if (closestGo != null)
		{
			
			Enemy hitEnemy = closestGo.GetComponent<Enemy>();
			Powerup hitPowerup = null;
			
			// An object with no Enemy is classed as a powerup. The Powerup component is fetched
			// only for powerup types, and a CreditBubble overrides the class last.
			HitType hitType = GetHitType(hitEnemy);
			if (CheckForPowerupType(hitType)) hitPowerup = closestGo.GetComponent<Powerup>();
			
			CreditBubble hitBubble = closestGo.GetComponent<CreditBubble>();
			if (hitBubble != null) hitType = HitType.CreditBubble;
			
			switch (hitType) {
				case HitType.Pill:
					DoNormalPillHit(hitEnemy);
					TestProximityAchievement(hitEnemy, hits);
					break;
				case HitType.Tablet:
					DoNormalPillHit(hitEnemy);
					TestProximityAchievement(hitEnemy, hits);
					break;
				case HitType.Powerup:
					DoPowerupHit(hitPowerup);
					break;
				case HitType.AntiPowerup:
					DoAntiPowerupHit(hitEnemy, hitPowerup);
					break;
				case HitType.CreditBubble:
					DoCreditBubbleHit(hitBubble);
					break;
			}
			
		}
	}
	
	/// <summary>
	/// Tablet is tested before anti-powerup, so an object flagged as both counts as a tablet.
	/// </summary>
	private HitType GetHitType(Enemy enemy) {
		if (enemy == null) return HitType.Powerup;
		
		if (enemy.isTablet) return HitType.Tablet;
		if (enemy.isAntiPowerup) return HitType.AntiPowerup;
		return HitType.Pill;
	}
	
	private bool CheckForPowerupType(HitType hitType) {
		if (hitType == HitType.Powerup) return true;
		if (hitType == HitType.AntiPowerup) return true;
		return false;
	}
	
	private void DoNormalPillHit(Enemy hitEnemy) {
		
		// It is read before BlastEnemy because Explode clears explody.
		bool wasBomb = hitEnemy.explody;		// a same-colour bomb is spent by the blast
		BlastEnemy(hitEnemy);		// blast the enemy
		AbsorbEnemy(hitEnemy.gameObject);		// encapsulate it in our blasto absorbo thing
		// isColorized is set when the colours match, and isTablet is the inverse of killsPeople.
		BlastInfo blastData = new BlastInfo(transform.position, GameSettings.getSettings().intakeRadius, hitEnemy.colorId == this.colorId,
		                                    hitEnemy.renderer.isVisible, !hitEnemy.killsPeople);
		hitEnemy.SendMessage("PillTouched",blastData, SendMessageOptions.DontRequireReceiver);
		hitEnemy.Kill();
		
		 // track for silver star achievement
		gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(hitEnemy.killsPeople ? AchEventType.PlayerPillKill : AchEventType.PlayerTabletKill);
		if(wasBomb)
			gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PlayerBombKill);
	}
	
	private void DoAntiPowerupHit(Enemy hitEnemy, Powerup hitPowerup) {
		BlastInfo blastData = new BlastInfo(transform.position, GameSettings.getSettings().intakeRadius, hitPowerup.colorID == this.colorId, hitPowerup.renderer.isVisible, false);
		hitEnemy.SendMessage("PillTouched",blastData, SendMessageOptions.DontRequireReceiver);
		// While invincible, an anti-powerup is scored as a same-colour hit and removed without
		// taking effect. Otherwise it activates and the combo resets.
		if (gameManager.isInvincible) {
			gameManager.ReportSameColorEnemyHit(colorId,hitEnemy.transform.position,hitEnemy.transform.position, true, true);
			hitPowerup.KillSelf();
		} else {
			AbsorbPowerup(hitPowerup, transform.position);
			gameManager.gameplay.ResetCombo(transform.position, false);
		}
		hitEnemy.Kill();
	}
	
	private void DoPowerupHit(Powerup hitPowerup) {
		BlastInfo blastData = new BlastInfo(transform.position, GameSettings.getSettings().intakeRadius, hitPowerup.colorID == this.colorId, hitPowerup.renderer.isVisible, false);
		hitPowerup.SendMessage("PillTouched",blastData, SendMessageOptions.DontRequireReceiver);
		AbsorbPowerup(hitPowerup, transform.position);
	}
	
	private void DoCreditBubbleHit(CreditBubble hitBubble) {
		hitBubble.SendMessage("OnCursorDown");
	}
	
	/// <summary>
	/// Any other Enemy of a different colour caught in the same cast fires the close-call event;
	/// closestDist only records that one was found.
	/// </summary>
	private void TestProximityAchievement(Enemy hitEnemy, RaycastHit[] hits) {
		if (hits.Length > 1) {
			float closestDist = float.MaxValue;
			
			foreach(RaycastHit hit in hits){
				if(hit.transform.gameObject.GetComponent<Enemy>() != null && hit.transform.gameObject != hitEnemy.gameObject){
					float dist = Vector3.Distance(hit.transform.position, hitEnemy.transform.position);
					if(dist < closestDist && hit.transform.gameObject.GetComponent<Enemy>().colorId != hitEnemy.colorId) {
						closestDist = dist;
					}
				}
			}
			
			if(closestDist < float.MaxValue) {
				gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.PlayerPillKillClosecall);
			}
		}
	}
	
	private void BlastEnemy(Enemy hitEnemy) {
		Transform blastTransform = hitEnemy.transform;
		
		// ulong.MaxValue marks a pill with no pattern.
		if (hitEnemy.GetPatternId() != ulong.MaxValue)
			gameManager.ReportPatternIdKill(hitEnemy.GetPatternId(), blastTransform.position);
		
		if (CheckForSameColorHitConditions(hitEnemy)) {
			if(hitEnemy.explody) {
				hitEnemy.Explode();
			}
			
			gameManager.ReportSameColorEnemyHit(colorId, blastTransform.position, blastTransform.localPosition, hitEnemy.killsPeople, true);
		} else {
			gameManager.ReportDifferentColorEnemyHit(colorId, blastTransform.position, blastTransform.localPosition);
		}
	}
	
	private void AbsorbEnemy(GameObject gO) {
		if (gO.collider != null)
			gO.collider.enabled = false;	// to prevent further kills as the thing is absorbed
	}
	
	private void AbsorbPowerup(Powerup powerup, Vector3 pos) {
		gameManager.ReportPowerupActivation();
		Settings<PowerupSettings>.Instance.ActivatePowerup(powerup);
		powerup.KillSelf();
	}
	
	private bool CheckForSameColorHitConditions(Enemy hitEnemy) {
		// A hit counts as same-colour when the colours match, when the target does not kill
		// people, or while invincible. For example, a red absorber on a blue tablet takes the
		// same-colour path.
		return hitEnemy.colorId == colorId || !hitEnemy.killsPeople || gameManager.isInvincible;
	}
}

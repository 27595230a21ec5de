using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElectricEffect : MonoBehaviour
{
	public List<Enemy> enemiesToDestroy;
	public int totalToKill = 1000;
	public float destructionSpeed = 0.1f;
	public GameManager gameManager;
	public Enemy _currentTarget;
	
	private bool _started;
	private bool _dying;
	private Vector3 _deathPosition;
	private float _lastDistance;
	private int _pillsKilled;

    public void SetKillData(int totalToKill, List<Enemy> enemiesToDestroy)
    {
        this.totalToKill = totalToKill;
        this.enemiesToDestroy = enemiesToDestroy;

        // Without max lightning the list is cut to the first totalToKill entries. With it, all are
        // kept and the total is raised to match.
        if (enemiesToDestroy.Count >= totalToKill)
        {
            if (!CheckMaxLightning())
            {
                // RemoveRange changes the caller's list too, because the reference is stored
                // rather than copied.
                enemiesToDestroy.RemoveRange(totalToKill, enemiesToDestroy.Count - totalToKill);
            }
            else
            {
                // This effect is not going to remove pills from the random pool, so the total to kill
                // needs to be updated to the actual number so that the all clear won't be dolled out too early.
                this.totalToKill = enemiesToDestroy.Count;
            }
        }
    }
	
	
	public void StartDestruction(Vector3 startPosition)
	{
		gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LightningStart);
		// An empty list ends at once but still re-enables combos, which the normal end also does.
		if(enemiesToDestroy == null || enemiesToDestroy.Count == 0)
		{
			gameManager.TurnOnCombos();
			Destroy(gameObject);
			return;	
		}
	
		transform.position = startPosition;
		
		_lastDistance = float.MaxValue;
		_currentTarget = enemiesToDestroy[0];
		enemiesToDestroy.RemoveAt(0);
		_started = true;
	}
	
	void Update()
	{
		if(!_started)
		{
			return;	
		}
		
		//If we are in the credits state, end gracefully
		if( gameManager.CheckIfCredits() && !_dying )
		{
			_dying = true;
			_deathPosition = transform.position + 100*new Vector3(Random.value, Random.value, 0).normalized;
			
			gameManager.TurnOnCombos();
			StartCoroutine("Die");
		}
		
		//If we are dying,move out of the frame and dissapear
		if(_dying)
		{
			transform.position = Vector3.MoveTowards(transform.position, _deathPosition, 30*destructionSpeed*Time.deltaTime);
		}
		//Otherwise move towards the next enemy to kill, kill it, and then 
		else
		{
			// A target destroyed, or killed (put back in the pool) by other means, is dropped and the
			// next one is taken below.
			if(TargetGone())
			{
				_currentTarget = null;
			}
			
			// A hit counts when within 1 unit, or when the distance grew, so a fast tracer that
			// overshoots still kills.
			else if (Vector3.Distance(transform.position, _currentTarget.transform.position) < 1 ||
				Vector3.Distance(transform.position, _currentTarget.transform.position) > _lastDistance)
			{
				gameManager.ExplodePill(_currentTarget, Settings<GameplaySettings>.Instance.electricityCountsToCombo);

				gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LightningKill);

                // if we're in a pill pattern, report the kill
                if (_currentTarget.GetComponent<Enemy>().GetPatternId() != ulong.MaxValue)
                {
					gameManager.ReportPatternIdKill(_currentTarget.GetComponent<Enemy>().GetPatternId(), _currentTarget.transform.position);
                }
				
				_currentTarget = null;
				_lastDistance = float.MaxValue;
				_pillsKilled++;
			}
			
			
			if(_currentTarget == null)
			{
				if(enemiesToDestroy.Count == 0)
				{
					// Before dying, the effect tries to refill from the pills on screen, but only
					// while under totalToKill and below the top of the screen.
					if (CheckForMoreEnemies())
					{
						return;
					}
				
					_dying = true;
					_deathPosition = transform.position + 100*new Vector3(Random.value, Random.value, 0).normalized;
					
					gameManager.TurnOnCombos();
					StartCoroutine("Die");
					return;
				}
				
				// Destroyed pills compare equal to null and are skipped, as are killed ones. If all are
				// gone, the next frame refills or ends.
				while(TargetGone() && enemiesToDestroy.Count > 0)
				{
					_currentTarget = enemiesToDestroy[0];
					enemiesToDestroy.RemoveAt(0);
				}
				if(TargetGone())
				{
					return;
				}
			}
			
			_lastDistance = Vector3.Distance(transform.position, _currentTarget.transform.position);
			transform.position = Vector3.MoveTowards(transform.position,_currentTarget.transform.position, 30*destructionSpeed*Time.deltaTime);
		}
	}

	/// <summary>
	/// True when there is no target, or it was destroyed or killed (put back in the pool) by other means.
	/// </summary>
	private bool TargetGone()
	{
		return _currentTarget == null || !_currentTarget.gameObject.activeSelf;
	}
	
	private bool CheckForMoreEnemies()
	{
		List<Enemy> newPills = gameManager.GetAllOnScreenPills();
		if (newPills != null && newPills.Count > 0 && _pillsKilled < totalToKill && CheckIfEffectBelowScreenTop()) 
		{
			enemiesToDestroy.AddRange(newPills);
			_currentTarget = enemiesToDestroy[0];
			enemiesToDestroy.RemoveAt(0);
			
			return true;
		}
		
		return false;
	}
	
	private bool CheckIfEffectBelowScreenTop()
	{
		Vector3 topOfScreen = Camera.main.ViewportToWorldPoint(new Vector3(.5f, 1, 0));
		if (transform.position.y < topOfScreen.y)
		{

			return true;
		}
		return false;
	}
	
	private bool CheckMaxLightning()
	{
		// Get the current profile and the ProfileInfo for lightning
		PlayerProfile profile = ProfileManager.GetCurrentProfile();
		Product lightning = Settings<ProductSettings>.Instance.GetProductByName("Lightning");
		ProductInfo lightningInfo = profile.GetProductInfo(lightning);
				
		// If max lightning is reached then kill all enemies
		return (lightningInfo == null ? false : lightningInfo.isFullyUpgraded);
	}
	
	
	private IEnumerator Die()
	{
		gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.LightningEnd);
		yield return new WaitForSeconds(.5f);	
		Destroy(gameObject);
	}
}

/*
 * A falling pickup. SetManagers must run before any kill method, since KillSelf reports through
 * the stored GameManager. Each way of dying reports the powerup as dead, and only normal powerups
 * are destroyed afterwards.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
	public int colorID;
    public bool isAntiPowerup;
	
	public PowerupType type;
	public GenericVariable data;
	
	private GameManager _gameManager;
	private PowerupManager _powerupManager;
	
	public PowerupManager powerupManager { get { return _powerupManager; } }
	
	public void SetManagers( PowerupManager powerupManager, GameManager gameManager )
	{
		_gameManager = gameManager;
		_powerupManager = powerupManager;
	}
	
	public void KillSelf()
	{
		_gameManager.powerups.PowerupDied(this);
		
		// Anti-powerups are reported dead but their objects stay in the scene.
		if(isAntiPowerup)
		{
			return;
		}
		
		Destroy(gameObject);
	}
	
	public void KillZoneCollision()
	{
		_gameManager.guiManager.ShakeCameraSmall();
		KillSelf();
	}
	
	public void DestroyForReprieve(bool isColorful)
	{
		if(_gameManager != null)
		{
			TriggerFragFx frag = GetComponent<TriggerFragFx>();
			
			// A non-colourful reprieve reports a point 2 units above the powerup.
			_gameManager.ReportDestroyedForReprieve(
				frag, 
				transform.position + (isColorful ? Vector3.zero:Vector3.up*2),
				isColorful, colorID);
		}
		
		KillSelf();
	}
	
	private void KillEnemies()
	{
		KillSelf();
	}	

	/// <summary>
	/// The downward impulse is applied only while the powerup rises or is still, so it starts
	/// falling and then falls freely.
	/// </summary>
	public void Update()
	{
		// apply a constant downward force
		if(rigidbody.velocity.y >= 0)
			rigidbody.AddForce(-Vector3.up * GameSettings.getSettings().powerupDropForce,ForceMode.Impulse);
	}
}

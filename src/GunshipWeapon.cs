/*
 * Fires one stream of bullets as particles: Fire banks frame time and emits one particle per
 * elapsed fire period, while Update keeps the system's own emission stopped in play and copies
 * watched speed, size and rate into it when they change. Bullets above a height limit are culled,
 * and a hit on an enemy is either reported back to the owning ship or bounced off with a push and
 * a sound. Once released, the weapon waits for its last particle before destroying itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[ExecuteInEditMode]
[RequireComponent(typeof(ParticleSystem))]
public class GunshipWeapon : MonoBehaviour
{
    public ParticleSystem particleSystem;
    public ColorIdParticleColorChanger changer;

    public Gunship gunship;
    [WatchField]
    public float bulletSpeed;
    [WatchField]
    public float bulletSize;
    [Range(0.001f, 0.5f)]
    [WatchField]
    public float fireRate;
    public int colorId = 0;

    /// <summary>
    /// Reused collision buffer; it only ever grows, to the size the particle system asks for.
    /// </summary>
    private ParticleSystem.CollisionEvent[] events = new ParticleSystem.CollisionEvent[16];


    private WatchedFields watcher; // Used to track major property changes affecting particles

    private void Start()
    {
        UpdateColorChanger();

        if (particleSystem != null)
        {
            particleSystem.simulationSpace = ParticleSystemSimulationSpace.World;
        }

        // Starting at a full period lets the first Fire call shoot at once.
        fireCoolDown = fireRate;
    }

    private void UpdateColorChanger()
    {
        // Colour id 0 uses palette entry 6 for both ends and any other id uses entry 7, before the
        // player's colour is applied.
        if (colorId == 0)
        {
            changer.colorOne = changer.colorTwo = PaletteColorType.NormalColor6;
        }
        else
        {
            changer.colorOne = changer.colorTwo = PaletteColorType.NormalColor7;
        }

        changer.ColorChange(Settings<ColorSettings>.Instance.playerColorId);
    }

    private void Update()
    {
        if (particleSystem == null)
        {
            return;
        }

        if (watcher == null)
        {
            watcher = new WatchedFields(this);
        }

        if (watcher.HasChanged())
        {
            particleSystem.startSpeed = bulletSpeed;
            // Emission rate is in shots per second, so a fireRate of 0.2 gives 5.
            particleSystem.emissionRate = 1/fireRate;
            particleSystem.startSize = bulletSize;
        }

        if (Application.isPlaying)
        {
            // Stopping the system every frame in play leaves Fire's Emit calls as the only source
            // of bullets; in the editor it keeps emitting at the watched rate.
            particleSystem.Stop();
        }

        CheckParticleBounds();
    }

    private float particleCheckCooldown;

    private void CheckParticleBounds()
    {
        if (particleCheckCooldown <= 0)
        {
            ParticleSystem.Particle[] parts = new ParticleSystem.Particle[particleSystem.particleCount];
            particleSystem.GetParticles(parts);
            // Every 0.1 seconds, particles at world height 32 or above are dropped; the world
            // simulation space set in Start makes these positions world positions.
            ParticleSystem.Particle[] toSet = parts.Where(x => x.position.y < 32).ToArray();
            particleSystem.SetParticles(toSet, toSet.Length);
            particleCheckCooldown = 0.1f;
        }
        particleCheckCooldown -= Time.deltaTime;
    }

    private float fireCoolDown;

    public bool Fire()
    {
        if (particleSystem == null)
        {
            return false;
        }

        if (fireRate < 0)
        {
            fireRate = 0.001f;
        }

        fireCoolDown += Time.deltaTime;
        bool didFire = false;
        // Emits one bullet per whole period banked: with fireRate 0.05 and 0.13 banked, two leave
        // and 0.03 carries over. Equal values wait for the next frame.
        while (fireCoolDown > fireRate)
        {
            fireCoolDown -= fireRate;
            didFire = true;
            particleSystem.Emit(1);
        }

        return didFire;
    }


    public void BeginDestroyOnComplete()
    {
        // Unparenting keeps the weapon where it is when the ship moves.
        transform.parent = null;
        StartCoroutine(DestroyOnComplete());
    }

    IEnumerator DestroyOnComplete()
    {
        while (particleSystem.particleCount > 0)
        {
            yield return true;
        }
        Destroy(gameObject);
    }

    public void ResetFireRate()
    {
        fireCoolDown = fireRate;
    }

    public void OnParticleCollision(GameObject target)
    {
        Enemy e = target.GetComponent<Enemy>();
        if (e != null)
        {


            if (Settings<GlobalReferenceSettings>.Instance.game.powerups.isInvincible || ((!e.killsPeople || e.colorId == colorId) && !e.isAntiPowerup)) // invincibility destroys anything; otherwise harmless or same-colored targets are hit
            {
                gunship.ReportHit(target.transform.position, e.colorId);
            }
            else
            {
                // Anti-powerup enemies are not pushed but still get the bounce sound below.
                if (!e.isAntiPowerup)
                {
                    int requiredEventCount = particleSystem.safeCollisionEventSize;
                    if (events.Length < requiredEventCount)
                    {
                        events = new ParticleSystem.CollisionEvent[requiredEventCount];
                    }

                    //get hit list of objects (enemy) it reflects off and add a force in the opposite direction of our particles (reflect off every hit in the list)
                    int numCollisionEvents = particleSystem.GetCollisionEvents(target, events);
                    for (int i = 0; i < numCollisionEvents; i++)
                    {
                        target.rigidbody.AddForce(-5*events[i].normal, ForceMode.Impulse);
                    }
                }
                Settings<SfxSettings>.Instance.PlaySound("LaserBounce", target.transform.position)
                    .Priority(256)
                    .ApplyEffect(new RandomPitchEffect(0.8f, 1.5f));
            }
        }
    }
}

/*
 * Drives the player ship: each frame it reads the Fire button, fires the weapon list for the
 * current colour mode, banks the body, pins weapons to a fixed depth and turns the inner model
 * toward its mode's rotation. Construct loads the fire rate from the profile and then spawns one
 * weapon per anchor for each of two colours, and Deconstruct releases them so live bullets finish.
 * Weapon hits return through ReportHit and become absorbers, while body collisions absorb, kill or
 * crash the ship.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gunship : MonoBehaviour
{
    public LockedCursorMover mover;
    public GunshipWeapon weaponPrefab;
    public GunshipWeaponAnchor[] weaponAnchors = new GunshipWeaponAnchor[0];
    public GameObject body;
    public GameObject bodyInternal;
    public GameObject spawnEffectPrefab;
    /// <summary>
    /// When true, a hit reported with id 2 also moves the tablet collision effect to the hit and
    /// plays it.
    /// </summary>
    public bool shouldExplodeTabletWhenShot = true;
    public LogoSparkEffect spark;
    public float sparkSpeed;


    public ParticleSystem tabletCollisionEffect;
    public LayerMask dieOnCollisionWithLayers;
    public Material bodymat;
    public Material wingmat;

    public Color primaryColor;
    public Color secondaryColor;

    private GameManager _gameManager;

    /// <summary>
    /// Holds every spawned weapon of both colours and is used for depth pinning, cooldown resets
    /// and release, while the two lists below are what FireWeapons picks between.
    /// </summary>
    private List<GunshipWeapon> weapons = new List<GunshipWeapon>();
    private List<GunshipWeapon> primaryWeapons = new List<GunshipWeapon>();
    private List<GunshipWeapon> secondaryWeapons = new List<GunshipWeapon>();

    private Vector3 _lastPosition;
    public float maxBankAngle = 10;
    public float bankAcceleration = 0.05f;
    private float _bankAngle;

    public float fireRate = 0.2f;

    private Quaternion _internalTargetRotation;

    private GunshipColorMode _currentMode;

    private void Start()
    {
        _lastPosition = body.transform.position;
        // Both shared materials move to queue 3001, one past the default transparent queue, so the
        // ship draws after ordinary transparent objects.
        wingmat.renderQueue = bodymat.renderQueue = 3001;
        ColorChange(Settings<ColorSettings>.Instance.playerColorId);
    }

    public IEnumerator Construct()
    {
        // check profile for a gunship fire rate upgrade
        Product gunshipProduct = Settings<ProductSettings>.Instance.GetProductByName("Gunship");
        ProductInfo gunshipProductInfo = ProfileManager.GetCurrentProfile().GetProductInfo(gunshipProduct);
        if (gunshipProductInfo != null)
        {
            // The fire rate must be set before SpawnWeapons, since each weapon copies it once when
            // spawned.
            fireRate = gunshipProductInfo.GetData().floatValue;
        }

        ColorChange(Settings<ColorSettings>.Instance.playerColorId);
        // Each call adds one weapon per anchor, so three anchors give six weapons; without a
        // PersistAndResetWeapons in between, a second Construct adds a further set.
        SpawnWeapons(0, primaryWeapons);
        SpawnWeapons(1, secondaryWeapons);

        yield return false;
    }

    public IEnumerator Deconstruct()
    {
        PersistAndResetWeapons();

        mover.isSlowMo = true;
        // WaitForSeconds counts scaled time, so scaling the wait by the time scale read here comes
        // to about one real second while that scale holds.
        yield return new WaitForSeconds(1 * Time.timeScale);
        mover.isSlowMo = false;

        yield return false;
    }


    public void PersistAndResetWeapons()
    {
        foreach (GunshipWeapon w in weapons)
        {
            // Each weapon detaches and destroys itself once its particles are gone, so bullets
            // already fired keep flying; the cleared lists make FireWeapons return at once.
            w.BeginDestroyOnComplete();
        }

        weapons.Clear();
        primaryWeapons.Clear();
        secondaryWeapons.Clear();
    }

    private void UpdateAnimationAtTimeScale(Animation animation)
    {
        foreach (AnimationState state in animation)
        {
            state.speed = 1 / Time.timeScale;
        }
    }

    private void SpawnWeapons(int colorId, List<GunshipWeapon> colorWeapons)
    {
        foreach (GunshipWeaponAnchor a in weaponAnchors)
        {
            // The anchor offset is added to the ship's world position without being rotated by the
            // ship, and the anchor's Euler angles are applied on top of the prefab's own rotation.
            GunshipWeapon w = Instantiate(weaponPrefab, a.position + transform.position,
                                          Quaternion.Euler(a.rotation)*weaponPrefab.transform.rotation) as GunshipWeapon;
            w.transform.parent = transform;
            w.colorId = colorId;
            w.gunship = this;
            w.fireRate = fireRate;
            colorWeapons.Add(w);
            weapons.Add(w);
        }
    }

    private void Update()
    {
        // Firing
        if (mover.enabled)
        {
            // Resetting on press sets each cooldown to a full period, so the Fire call in this
            // same frame shoots at once: with fireRate 0.2 and a 0.016 frame, the cooldown reaches
            // 0.216 and one bullet leaves.
            if (Input.GetButtonDown("Fire"))
            {
                ResetWeaponFireRate();
            }

            if (Input.GetButton("Fire"))
            {
                FireWeapons();
            }

            if (Input.GetButtonUp("Fire"))
            {
                ResetWeaponFireRate();
            }
        }

        spark.progression = Time.time - Mathf.Floor(Time.time);
        HandleBanking();
        HandleZDepth();
        // Moves a fifth of the remaining way each frame, so a colour change turns the inner model
        // smoothly rather than snapping.
        bodyInternal.transform.localRotation = Quaternion.Lerp(bodyInternal.transform.localRotation,
                                                               _internalTargetRotation, 0.2f);
    }

    public void ReportHit(Vector3 position, int id)
    {
        // id 2 is absorbed in the player's color
        if (id == 2)
        {
            gameManager.SpawnAbsorber(position, Settings<ColorSettings>.Instance.playerColorId);
            if (shouldExplodeTabletWhenShot)
            {
                tabletCollisionEffect.transform.position = position;
                tabletCollisionEffect.Play();
            }
        }
        else
        {
            gameManager.SpawnAbsorber(position, id);
        }
    }

    public void ColorChange(int id)
    {
        switch (id)
        {
            case 0:
                _currentMode = GunshipColorMode.Primary;
                _internalTargetRotation = Quaternion.identity;
                break;
            case 1:
                _currentMode = GunshipColorMode.Secondary;
                // Ids other than 0 and 1 fall through and leave the mode and target rotation as
                // they were.
                _internalTargetRotation = Quaternion.AngleAxis(180, Vector3.up);
                break;
        }
    }

    // Keep the weapons at a fixed z depth.
    private void HandleZDepth()
    {
        foreach (GunshipWeapon w in weapons)
        {
            Vector3 pos = w.transform.position;
            pos.z = -1.5f;
            w.transform.position = pos;
        }
    }

    // Bank the Gunship model for still more panache!
    private void HandleBanking()
    {
        float deltaPosition = body.transform.position.x - _lastPosition.x;
        // Lerp clamps its factor to 0..1, so the target grows with sideways speed and reaches
        // maxBankAngle at a two-unit move per frame, and moving right gives a negative angle. For
        // example, a 0.5 move with maxBankAngle 10 targets -2.5 degrees.
        float targetAngle = -Mathf.Sign(deltaPosition)*
                            Mathf.Lerp(0, maxBankAngle, Mathf.Abs(deltaPosition/2f));

        // Eases the angle by a fixed fraction each frame, so how fast it responds depends on frame
        // rate.
        _bankAngle = Mathf.Lerp(_bankAngle, targetAngle, bankAcceleration);
        body.transform.rotation = Quaternion.AngleAxis(_bankAngle, Vector3.up);

        _lastPosition = body.transform.position;
    }

    /// <summary>
    /// Fires only the list for the current colour mode. An empty list (the weapons are let go
    /// while the ship deconstructs) fires nothing.
    /// </summary>
    public void FireWeapons()
    {
        List<GunshipWeapon> weaponList = _currentMode == GunshipColorMode.Primary ? primaryWeapons : secondaryWeapons;
        if (weaponList.Count == 0) return;
        bool didFire = false;
        // Because || short-circuits, Fire is called only until one weapon reports a shot; the rest
        // are skipped this frame and keep their accumulated cooldown.
        foreach (GunshipWeapon w in weaponList)
        {
            didFire = didFire || w.Fire();
        }

        // Moving the first weapon to the end makes a different weapon lead on the next call, so
        // shots rotate across the anchors.
        weaponList.Add(weaponList[0]);
        weaponList.RemoveAt(0);

        if (didFire)
        {
            Settings<SfxSettings>.Instance.PlaySoundLimited("Pew", transform.position, true).Priority(256);
        }
    }

    public GameManager gameManager
    {
        get
        {
            if (_gameManager == null)
            {
                _gameManager = Settings<GlobalReferenceSettings>.Instance.game;
            }
            return _gameManager;
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if ((dieOnCollisionWithLayers.value & (1 << collision.gameObject.layer)) != 0)
        {
            // Die. Duh, but the correct behavior depends on whether or not we're shielded ...
            Powerup p = collision.gameObject.GetComponent<Powerup>();
            if (p != null && p.type != PowerupType.Flashbang)
            {
                // not flashbang powerup = absorb it
                gameManager.SpawnAbsorber(collision.gameObject.transform.position, 0);
                return;
            }

            // In gunship mode, an enemy that neither kills people nor is a non-tablet anti-powerup
            // causes nothing.
            if (gameManager.gunshipMode)
            {
                Enemy e = collision.gameObject.GetComponent<Enemy>();
                // e is null for non-enemies, which the invincible branch absorbs in colour 0.
                if (e == null || e.killsPeople)
                {
                    if (gameManager.powerups.isInvincible)
                    {
                        gameManager.SpawnAbsorber(collision.gameObject.transform.position, e == null ? 0 : e.colorId);
                    }
                    else
                    {
                        gameManager.ReportKillZoneCollision(collision.gameObject);
                    }
                }
                else if (!e.isTablet && e.isAntiPowerup)
                {
                    gameManager.ReportKillZoneCollision(collision.gameObject);
                }
            }
            else
            {
                // Outside gunship mode, any hit on these layers shows as an absorber in colour 0
                // and crashes the ship.
                ReportHit(collision.gameObject.transform.position, 0);
                gameManager.powerups.CrashGunship();
            }
        }
    }

    public void ResetWeaponFireRate()
    {
        foreach (GunshipWeapon w in weapons)
        {
            w.ResetFireRate();
        }
    }
}

/*
 * Handles enemies entering the shield's trigger: same-coloured enemies die, as does any enemy
 * while invincible; others have their upward speed capped, and people-killers raise a warning. A
 * killer lingering inside sets a flag that makes the warning flasher pulse in Update until
 * LateUpdate clears it. A touch start asks the game manager to move to the next colour, while the
 * shield's own colour changes only through ColorChange.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    private int colorId;
    public GameManager gameManager;
    public Camera CameraForClicking;
    public GameObject fragPrefab;
    public GeometricPrimitive warningFlasher;
    public float maxAlpha;
    public float maxYVel = 2f;
    private bool enemiesInside;
    private bool canChangeColor;
    private LineRendererDeformer _deformer;

    private void Start()
    {
        _deformer = gameObject.GetComponentInChildren<LineRendererDeformer>();
        enemiesInside = false;
    }

    private void ChangeColor()
    {
        // Wraps past the last colour: with three colours, id 2 goes to 0.
        colorId++;
        if (colorId >= GameSettings.getSettings().numColors)
        {
            colorId -= GameSettings.getSettings().numColors;
        }
        gameManager.ChangeColor(colorId);
    }

    private void ColorChange(int Id)
    {
        colorId = Id;
    }

    private void OnTriggerEnter(Collider c)
    {
        if (c.gameObject.GetComponent<Enemy>() != null)
        {
            gameManager.ReportShieldImpact();
            Enemy e = c.gameObject.GetComponent<Enemy>();
            if (e.colorId == colorId || gameManager.isInvincible)
            {
                KillEnemy(e, c.transform.position);
            }
            else if (c.gameObject.GetComponent<Enemy>().killsPeople)
            {
                gameManager.ReportEnemyWarning(e);
                if (c.rigidbody.velocity.y > maxYVel)
                {
                    // Upward speed above maxYVel is capped and the z velocity zeroed; slower or
                    // falling enemies keep their velocity.
                    c.rigidbody.velocity = new Vector3 (c.rigidbody.velocity.x, maxYVel, 0);
                }
            }
            else if (c.rigidbody.velocity.y > maxYVel)
            {
                c.rigidbody.velocity = new Vector3(c.rigidbody.velocity.x, maxYVel, 0);
            }
            // The deformer reacts to every enemy that enters, whatever the outcome above.
            if (_deformer != null && _deformer.enabled)
            {
                _deformer.Deform(c);
            }
            return;
        }
    }

    private void OnTriggerStay(Collider c)
    {
        if (c.gameObject.GetComponent<Enemy>() != null)
        {
            if (c.gameObject.GetComponent<Enemy>().killsPeople)
            {
                enemiesInside = true;
            }
        }
    }

    private void KillPowerup(Powerup powerup, Vector3 deathPosition)
    {
        gameManager.ReportPowerupShieldImpact(powerup.colorID, deathPosition);
        powerup.KillSelf();
    }

    private void KillEnemy(Enemy enemy, Vector3 deathPosition)
    {
        gameManager.ReportShieldImpactKill(enemy.colorId, deathPosition);
        if (enemy.explody)
        {
            gameManager.FireAchievementEventIfNotInAttractModeOrGameOver(AchEventType.ShieldBombKill);
        }
        enemy.Kill();
    }
    private void TouchStart(TouchUpdate update)
    {
        if (!canChangeColor)
        {
            return;
        }
        // LateUpdate re-arms this, so at most one colour change happens per frame however many
        // touches start.
        canChangeColor = false;
        ChangeColor();
    }

    private void Update()
    {
        if (enemiesInside)
        {
            warningFlasher.color =
                new Color(warningFlasher.color.r, warningFlasher.color.g, warningFlasher.color.b,
                          Mathf.PingPong(Time.time*2, maxAlpha));
        }
        else
        {
            warningFlasher.color = new Color(warningFlasher.color.r, warningFlasher.color.g, warningFlasher.color.b, 0);
        }
    }

    private void LateUpdate()
    {
        // Clearing here means the flag only reflects trigger stays reported since the previous
        // frame.
        enemiesInside = false;
        canChangeColor = true;
    }
} 

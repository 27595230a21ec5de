/*
 * Disposes of whatever physically hits the kill zone. Enemies are killed, and reported to the game
 * manager first if they kill people; powerups are told of the collision; anything with a rigidbody
 * is then deactivated.
 */
using UnityEngine;

public class KillZoneController : MonoBehaviour
{
    public GameManager gameManager;

    private void Start()
    {
    }

    private void Update()
    {
    }

    void OnCollisionEnter(Collision c)
    {
        if (c.gameObject.GetComponent<Enemy>() != null)
        {
            if (c.gameObject.GetComponent<Enemy>().killsPeople)
            {
                gameManager.ReportKillZoneCollision(c.gameObject);
            }
            c.gameObject.GetComponent<Enemy>().Kill();
        }
        else if (c.gameObject.GetComponent<Powerup>() != null)
        {
            c.gameObject.GetComponent<Powerup>().KillZoneCollision();
        }
        // Runs after either branch, so anything with a rigidbody ends up deactivated.
        if (c.rigidbody != null)
        {
            c.rigidbody.gameObject.SetActive(false);
        }
    }
} 

/*
 * Plays a shrinking-ring countdown at a spawn point, then asks the GameManager to create the enemy
 * there. SetParams stores the colour, position, velocity and pattern id and starts the Play
 * coroutine, which reads them after the rings finish, so SetParams must run before the indicator
 * is used.
 */
using UnityEngine;
using System.Collections;

public class LocalSpawnIndicator : MonoBehaviour
{
    public Ring ring;
    public float lerpSpeed;
    public float[] radii;

    public QuadColorChanger quadColorChanger;

    public ulong patternId;

    private GameManager _gameManager;
    private int _colorID;

    private Vector3 velocity;

    void Start()
    {
    }

    void Update()
    {
        
    }

    public IEnumerator Play()
    {
        // Each radius restarts the ring. With lerpSpeed 0.5 and radius 1, it goes 0.5, 0.25,
        // 0.125, 0.0625 and stops after four frames. lerpSpeed must be above zero or the loop
        // never ends.
        for (int i = 0; i < radii.Length; ++i)
        {
            ring.radius = radii[i];
            while (ring.radius > 0.12f)
            {
                ring.radius = Mathf.Lerp(ring.radius, 0f, lerpSpeed);
                yield return 0;
            }
        }

        // Spawn the thing.
        GameObject newEnemy = _gameManager.SpawnNewEnemy(_colorID,
                                                        transform.position,
                                                        velocity);
        if (newEnemy == null)
        {
            Debug.Log("Attempting to spawn Enemy. Enemy returned null.");
        }
        else
        {
            newEnemy.GetComponent<Enemy>().SetPatternId(patternId);
        }

        // The indicator removes itself whether or not an enemy came back.
        Destroy(gameObject);
    }

    /// <summary>
    /// Set the parameters of the spawn indicator.
    /// </summary>
    /// <param name="colorID">ColorID to use for the Enemy.</param>
    /// <param name="spawnPos">Position to appear in.</param>
    public void SetParams(GameManager gameManager, int colorID, Vector3 spawnPos, Vector3 vel, ulong id)
    {
        _gameManager = gameManager;
        _colorID = colorID;
        quadColorChanger.SetColor(colorID % 2);
        transform.localPosition = spawnPos;
        velocity = vel;
        patternId = id;
        // Kick off the spawn visual.
        StartCoroutine(Play());
    }
}

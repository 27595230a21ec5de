/*
 * Shows a points popup with a random value wherever the screen is touched or clicked, using the
 * GameGUIManager on the same object, which Start looks up.
 */
using UnityEngine;

public class PointDisplayDebug : MonoBehaviour
{
    private GameGUIManager manager;
    public Camera useCamera;

    public string[] randomPointNames;

    void Start()
    {
        manager = gameObject.GetComponent<GameGUIManager>();
    }
    void Update()
    {
        // Display in-world points for touches.
        foreach (Touch t in Input.touches)
        {
            // Only detect touch if the touch went down.
            if (t.phase == TouchPhase.Began && useCamera != null)
            {
                // The depth is minus the camera's z, so for a camera at z -10 facing along +z the
                // point lands on the z = 0 plane.
                Vector3 spawnPos = useCamera.ScreenToWorldPoint(
                        new Vector3(t.position.x, t.position.y,
                            -(useCamera.transform.position.z)));

                // Random.Range with ints excludes its upper bound, so values run from 100 to 9998.
                manager.SpawnPointsDisplay(spawnPos,
                                            Random.Range(100, 9999),
                                            0, true);
            }
        }

        // Display points when we press on screen.
        if (Input.GetMouseButtonDown(0) && useCamera != null)
        {
            Vector3 spawnPos = useCamera.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y,
                            -(useCamera.transform.position.z)));

            manager.SpawnPointsDisplay(spawnPos,
                                        Random.Range(100, 9999),
                                        0, true);
        }

        // The right button repeats the left-button path, so either click spawns a popup.
        if (Input.GetMouseButtonDown(1) && useCamera != null)
        {
            Vector3 spawnPos = useCamera.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y,
                            -(useCamera.transform.position.z)));

            manager.SpawnPointsDisplay(spawnPos,
                                        Random.Range(100, 9999),
                                        0, true);
        }
    }
}

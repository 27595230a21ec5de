/*
 * Only holds a game manager and a level data prefab; its Start and Update are empty.
 */
using UnityEngine;

public class LevelDataManager : MonoBehaviour
{
    public GameManager gameManager;
    public LevelData levelDataPrefab;

    private void Start()
    {
    }

    private void Update()
    {
    }
}

using UnityEngine;

/// <summary>
/// Per-level data prefab held by LevelDataManager. Holds nothing yet.
/// </summary>
public class LevelData : MonoBehaviour
{
}

using UnityEngine;

/// <summary>
/// Pool of touch markers referenced by GameplayController.touchPool. Unused.
/// </summary>
public class ClearAfterTimePoolManager : MonoBehaviour
{
}

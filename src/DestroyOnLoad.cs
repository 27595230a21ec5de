/*
 * Destroys its own GameObject from Awake, right after the object loads.
 */
using UnityEngine;

/**
 * Destroys the GameObject.
 */
[AddComponentMenu("SimpleScripts/Destroy/DestroyOnLoad")]
public class DestroyOnLoad : MonoBehaviour
{
    private void Awake()
    {
        Object.Destroy(gameObject);
    }
}

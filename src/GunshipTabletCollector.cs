/*
 * When a collider on the configured layer enters the trigger, plays the tablet effect at its
 * position and spawns an absorber in its Enemy colour.
 */
using UnityEngine;

public class GunshipTabletCollector : MonoBehaviour
{

    public ParticleSystem tabletCollisionEffect;

    public LayerMask collisionLayers;

    private GameManager _game { get { return Settings<GlobalReferenceSettings>.Instance.game; } }

    public void OnTriggerEnter(Collider col)
    {
        // The whole mask must equal this one layer's bit, so a mask with several layers set
        // matches nothing.
        if (collisionLayers != (1 << col.gameObject.layer))
        {
            return;
        }
        Vector3 pos = col.gameObject.transform.position;
        tabletCollisionEffect.transform.position = pos;
        tabletCollisionEffect.Play();
        Enemy e = col.gameObject.GetComponent<Enemy>();
        _game.SpawnAbsorber(pos, e.colorId);
    }

}

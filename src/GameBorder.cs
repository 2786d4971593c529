/*
 * Trigger at the edge of the play area that returns entering objects with a SpellMovable or
 * Projectile component to the pool; other colliders are ignored.
 */
using UnityEngine;

public class GameBorder : MonoBehaviour
{
    void OnTriggerEnter(Collider collider)
    {
        if (collider.GetComponent<SpellMovable>() != null)
        {
            PoolBoss.Despawn(collider.transform);
        }  
        else if (collider.GetComponent<Projectile>() != null)
        {
            PoolBoss.Despawn(collider.transform);
        }
    }
}

/*
 * One-shot knockback that runs on its first Update, tweening the enemy backwards along its forward
 * axis by m_force over 0.2 seconds. It then despawns itself at once, without the base timer.
 */
using UnityEngine;

public class EffectPushBack : Effect {
    [SerializeField]
    private float m_force;

    void Awake() {
        m_type = EType.PushBack;
    }

    void Update() {
        ApplyEffect(m_enemy, m_force);
        PoolBoss.Despawn(transform);
    }

    public static void ApplyEffect(AIEnemy enemy, float force) {
        Vector3 pos = enemy.transform.position;
        // An enemy facing +Z with a force of 2 is moved 2 units toward -Z.
        pos = pos - (enemy.transform.forward * force);

        TweenPosition.Begin(enemy.gameObject, 0.2f, pos);
    }
    public float Force { get { return m_force; } set { m_force = value; } }
}

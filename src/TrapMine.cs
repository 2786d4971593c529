/*
 * Pooled ground mine that explodes when a non-air enemy enters its trigger. The blast hides the
 * model, disables the trigger, plays the impact particles and sound, damages every non-air tracked
 * enemy whose bounds overlap the effect's collider, and enables the despawn component. OnEnable
 * restores the armed state when the pool reuses the mine.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapMine : MonoBehaviour
{
    [SerializeField]
    private float m_damage;

    [SerializeField]
    private ParticleSystem m_impactEffect;

    [SerializeField]
    private GameObject m_model;

    [SerializeField]
    private SGDespawnWithTime m_despawn;

    [SerializeField]
    private AudioClip m_impactSound;

    #region Unity_Methods
    void OnEnable()
    {
        m_model.SetActive(true);
        m_impactEffect.gameObject.SetActive(false);
        m_despawn.enabled = false;
        gameObject.collider.enabled = true;
    }

    void OnDisable()
    {
        m_despawn.enabled = false;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.tag == ThreeDefenders.TAG.ENEMY)
        {
            AIEnemy enemy = collider.gameObject.GetComponent<AIEnemy>();

            if (enemy != null && enemy.UnitType != AIEnemy.EUnitType.Air)
            {
                // Turning the collider off first keeps other enemies from setting the mine off
                // again during the blast.
                gameObject.collider.enabled = false;
                m_model.SetActive(false);
                m_impactEffect.gameObject.SetActive(true);
                // Stopping before playing restarts the particles, children included, from the
                // beginning.
                m_impactEffect.Stop(true);
                m_impactEffect.Play(true);
                m_despawn.enabled = true;

                // The sound is requested by the clip's name.
                MasterAudio.PlaySound(m_impactSound.name);

                List<GameObject> enemies = Game.GetInstance().GetEnemies();

                // Damage reaches every tracked enemy in the blast, not only the one that stepped
                // on the mine; that one is hit only if its bounds overlap the effect's collider.
                for (int i = 0; i < enemies.Count; i++)
                {
                    GameObject enemyObj = enemies[i];

                    if (enemyObj == null)
                        continue;

                    if (m_impactEffect.collider.bounds.Intersects(enemyObj.collider.bounds))
                    {
                        enemy = enemyObj.GetComponent<AIEnemy>();
                        
                        // Air units are spared in the blast as well as in the trigger check.
                        if (enemy.UnitType != AIEnemy.EUnitType.Air)
                            enemy.ApplyDamage(m_damage, true);
                    }
                }
            }
        }
    }
    #endregion

    public float Damage
    {
        get
        {
            return m_damage;
        }
        set
        {
            m_damage = value;
        }
    }
}

/*
 * Runs an automatic defensive turret. After an initial delay it keeps a target, picking one
 * through FindTarget whenever it has none or the current one is dead. Each frame it turns a pivot
 * toward that target, and it fires a pooled projectile once the cooldown time has built up. A
 * single timer, m_time, first counts the start delay and then the cooldown, and leftover time
 * carries into the next period. Each shot clears the target, so the next frame picks a new one.
 * OnEnable resets the timer and the start flag, so a re-enabled tower waits through the delay
 * again.
 */
using RENNOTIA.Debugging;
using UnityEngine;
using System.Collections.Generic;

public class AITowerBallista : MonoBehaviour
{
    public string Owner;

    [SerializeField]
    private float m_initialDelay;

    [SerializeField]
    private Transform m_muzzle;
    [SerializeField]
    private GameObject m_projectile;
    [SerializeField]
    private Animation m_shootAnim;
    [SerializeField]
    private Transform m_rotationPivot;
    [SerializeField]
    private float m_rotationSpeed;

    [SerializeField]
    private float m_attackDistance = 20f;

    [SerializeField]
    private Transform m_objectToProtect;
    [SerializeField]
    private GameObject m_hitPlane;

    public float Cooldown = 3f;
    public float Damage = 1f;

    [SerializeField]
    private AudioClip m_soundEffect;

    [SerializeField]
    private GameObject m_effect;

    /// <summary>
    /// Counts the initial delay until m_isInitialised is set, and the shot cooldown after that.
    /// </summary>
    private float m_time;
    private AIEnemy m_targetToKill;

    private Vector3 m_currentDirection;
    private Quaternion m_originalRotation;

    private bool m_isInitialised;

    private void Start()
    {
        m_originalRotation = m_rotationPivot.rotation;
    }

    private void OnEnable()
    {
        m_time = 0;
        m_isInitialised = false;
    }

    void Update()
    {
        if (!m_isInitialised)
        {
            if (m_time >= m_initialDelay)
            {
                m_isInitialised = true;
                // Subtracts instead of zeroing to keep the overshoot; with a 1.0 delay and m_time
                // at 1.02, the cooldown starts at 0.02.
                m_time -= m_initialDelay;
            }
            else
            {
                m_time += Time.deltaTime;
            }

            // No targeting or rotation happens during the delay, including the frame in which it
            // ends.
            return;
        }

        if (m_targetToKill == null || m_targetToKill.IsDead)
        {
            m_targetToKill = FindTarget();
        }

        if (m_targetToKill != null && !m_targetToKill.IsDead)
        {
            RotateTowardsTarget(m_targetToKill);
        }
       
        // Once the cooldown is reached, the timer stops growing until a living target exists, so
        // the tower fires on the first frame one appears.
        if (m_time >= Cooldown)
        {
            if (m_targetToKill != null && !m_targetToKill.IsDead)
            {
                Shoot(m_targetToKill);
                m_time -= Cooldown;
                // Clearing the target makes FindTarget choose again before the next shot.
                m_targetToKill = null;
            }
        }
        else
        {
            m_time += Time.deltaTime;
        }            
    }

    private void Shoot(AIEnemy enemy)
    {
        //Shoot
        if (enemy == null)
        {
            return;
        }

        //posiciones
        Vector3 rayOrigin = m_muzzle.position;
        // Aims at the centre of the enemy's capsule in world space; the cast throws if the enemy's
        // collider is not a CapsuleCollider.
        Vector3 enemyCenter = enemy.transform.TransformPoint(((CapsuleCollider)enemy.collider).center);
        Vector3 enemyDir = enemyCenter - rayOrigin;

        enemyDir.Normalize();

        Transform projectileResult = PoolBoss.SpawnInPool(m_projectile.transform, rayOrigin, Quaternion.identity);
        projectileResult.transform.LookAt(rayOrigin + enemyDir);

        Projectile handler = projectileResult.GetComponent<Projectile>();
        if (handler != null)
        {
            handler.Damage = Damage;
            handler.OwnerTag = Owner;

            if (m_effect != null)
            {
                handler.AddEffect(m_effect.GetComponent<Effect>());
            }
        }

        m_shootAnim.Play();
        // The sound is played by clip name, so m_soundEffect must be assigned.
        MasterAudio.PlaySound(m_soundEffect.name);
    }

    private void RotateTowardsTarget(AIEnemy target)
    {
        Vector3 rayDir = target.transform.position - m_rotationPivot.position;

        float step = m_rotationSpeed * Time.deltaTime;

        // A maxMagnitudeDelta of 0 keeps the unit length of forward, while the angle changes by at
        // most m_rotationSpeed radians per second.
        Vector3 newDir = Vector3.RotateTowards(m_rotationPivot.forward, rayDir, step, 0f);

        if (RENNOTIA.Debugging.Debug.IsDebugBuild())
        {
            UnityEngine.Debug.DrawRay(m_rotationPivot.position, newDir, Color.green);
        }

        // Changes below 0.01 are skipped, so the pivot is not re-aimed every frame once it is
        // aligned.
        if (Vector3.Distance(m_currentDirection, newDir) < 0.01f)
        {
            return;
        }

        // Dropping the vertical part makes the pivot turn only around the Y axis.
        newDir.y = 0;
        m_rotationPivot.LookAt(m_rotationPivot.transform.position + newDir);

        m_currentDirection = newDir;
    }

    /// <summary>
    /// Works in two passes. The first pass picks the living enemy closest along X to
    /// m_objectToProtect within m_attackDistance. It also collects every living enemy within 4
    /// units on X, whatever m_attackDistance is. If any were collected, the second pass replaces
    /// the first choice with the collected enemy nearest the tower in 3D. For example, with enemies
    /// 3 and 10 units away, the first pass picks the 3-unit one, and the list holds only that
    /// enemy. Returns null when nothing qualifies.
    /// </summary>
    private AIEnemy FindTarget()
    {
        AIEnemy result = null;
        List<GameObject> mercs = Game.GetInstance().GetEnemies();

        List<AIEnemy> enemies = new List<AIEnemy>();

        float distanceToCastle = float.MaxValue;

        for (int i = 0; i < mercs.Count; i++)
        {
            AIEnemy unit = mercs[i].GetComponent<AIEnemy>();
            if (unit.IsDead)
            {
                continue;
            }

            float distance = Mathf.Abs(mercs[i].transform.position.x - m_objectToProtect.transform.position.x);

            if (distance < distanceToCastle && distance < m_attackDistance)
            {
                distanceToCastle = distance;
                result = unit;
            }

            if (distance <= 4f)
            {
                enemies.Add(unit);
            }
        }

        distanceToCastle = float.MaxValue;

        for (int i = 0; i < enemies.Count; i++)
        {
            float distance = Vector3.Distance(enemies[i].transform.position, transform.position);

            if (distance < distanceToCastle)
            {
                distanceToCastle = distance;
                result = enemies[i];
            }
        }

        return result;
    }
}

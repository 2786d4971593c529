/*
 * Holds the enemy AI behaviours as state objects that keep no per-enemy data and read and write
 * everything on the AIEnemy passed to them. AIStatesContainer creates one instance of each of
 * eight concrete states, and every enemy in the same state shares it. The attack, heal and summon
 * states reuse one animation sequence in AIStateAttack: a wind-up clip, then the effect from
 * ApplyAttackResult, then a recovery clip, then back to idle. The phase is kept in
 * enemy.AttackState between frames. The die state plays its animation, sinks the body below
 * ground, and then returns it to the pool.
 */
using UnityEngine;

public abstract class AIState
{
    /// <summary>
    /// Count follows the eight real states, so its value equals their number (8) and can size
    /// per-state tables.
    /// </summary>
    public enum State
    {
        None,
        Idle,
        Moving,
        Attacking,
        Dying,
        Healing,
        Stuned,
        Summoning,

        Count
    };

    /// <summary>
    /// Each concrete constructor sets this value; melee and ranged attacks both report Attacking,
    /// so GetState cannot tell them apart.
    /// </summary>
    protected State m_state;

    public virtual void Enter(AIEnemy enemy)
    {
    }

    public virtual void Update(AIEnemy enemy)
    {
    }

    public virtual void Exit(AIEnemy enemy)
    {
    }

    public State GetState()
    {
        return m_state;
    }
}

public abstract class AIStateAttack : AIState
{
    /// <summary>
    /// Runs once per frame. The three checks are separate ifs rather than else-ifs, so one call can
    /// pass through more than one phase if the animation controller already reports the previous
    /// clip as finished.
    /// </summary>
    public override void Update(AIEnemy enemy)
    {
        AIAnimationController handler = enemy.AnimationController;

        if (enemy.AttackState == AIEnemy.ATTACK_STATE.IDLE)
        {
            handler.PlayAttackIn();
            enemy.AttackState = AIEnemy.ATTACK_STATE.ATTACK_IN;
        }

        if (enemy.AttackState == AIEnemy.ATTACK_STATE.ATTACK_IN && !handler.IsAttackingIn())
        {
            handler.PlayAttackOut();
            enemy.AttackState = AIEnemy.ATTACK_STATE.ATTACK_OUT;

            // Runs once per attack cycle, when the wind-up clip ends and the recovery clip starts.
            ApplyAttackResult(enemy);
        }

        if (enemy.AttackState == AIEnemy.ATTACK_STATE.ATTACK_OUT && !handler.IsAttackingOut())
        {
            // Leaves attacking and resets the phase to IDLE, so the next time this state is
            // entered the wind-up clip plays from the start.
            enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
            enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
        }
    }

    public virtual void ApplyAttackResult(AIEnemy enemy)
    {
    }
}

public class AIStateAttackMelee : AIStateAttack
{
    public AIStateAttackMelee()
    {
        m_state = State.Attacking;
    }

    public override void Update(AIEnemy enemy)
    {
        base.Update(enemy);
    }

    public override void ApplyAttackResult(AIEnemy enemy)
    {
        // Melee hits the castle directly, passing the enemy's local position rather than its world
        // position.
        Game.GetInstance().GetCastle().ApplyDamage(enemy.Damage, enemy.transform.localPosition);
    }
}

public class AIStateAttackRange : AIStateAttack
{
    public AIStateAttackRange()
    {
        m_state = State.Attacking;
    }

    public override void Update(AIEnemy enemy)
    {
        base.Update(enemy);
    }

    public override void ApplyAttackResult(AIEnemy enemy)
    {
        // Throws InvalidCastException if this shared state is given to an enemy that is not an
        // AIEnemyRange.
        AIEnemyRange unit = (AIEnemyRange)enemy;

        //Launch projectile
		Vector3 projectileOrigin = unit.ProjectileOrigin.transform.position;

        Transform projectileResult = PoolBoss.SpawnInPool(unit.ProjectilePrefab.transform, projectileOrigin, Quaternion.identity);
        // Points the projectile along world -X, the direction AIStateMove walks enemies.
        projectileResult.transform.LookAt(projectileOrigin + Vector3.left);

        Projectile handler = projectileResult.GetComponent<Projectile>();
        // A pooled projectile without a Projectile component keeps whatever damage and owner it
        // already had.
        if (handler != null)
        {
            handler.Damage = enemy.Damage;
            handler.OwnerTag = enemy.tag;
        }
    }
}

public class AIStateDie : AIState
{
    /// <summary>
    /// Depth and speed of the sinking corpse; sinking from y = 0 at 0.9 units per second reaches
    /// -1.2 after about 1.33 s.
    /// </summary>
    const float SINK_POSITION = -1.2f;
    const float SINKING_SPEED = 0.9f;

    public AIStateDie()
    {
        m_state = State.Dying;
    }

    /// <summary>
    /// Spread across frames. The first call starts the die clip and sets IsDead, which also marks
    /// that the clip has begun. While the clip plays nothing happens. After that the body sinks a
    /// little each frame; once it is at or below SINK_POSITION, OnDeath runs and the body is
    /// despawned in the same frame.
    /// </summary>
    public override void Update(AIEnemy enemy)
    {
        AIAnimationController handler = enemy.AnimationController;

        if (!enemy.IsDead)
        {
            handler.PlayDie();
            enemy.IsDead = true;
        }
        else if (!handler.IsDying())
        {
            Vector3 position = enemy.transform.position;
            if (position.y > SINK_POSITION)
            {
                position.y -= Time.deltaTime * SINKING_SPEED;

                enemy.transform.position = position;
            }
            else
            {
                enemy.OnDeath();
                PoolBoss.Despawn(enemy.transform);
            }
        }
    }
}

public class AIStateHeal : AIStateAttack
{
    public AIStateHeal()
    {
        m_state = State.Healing;
    }

    public override void Update(AIEnemy enemy)
    {
        // The base update runs first, so a heal can land this frame before the target checks below
        // force the healer back to idle.
        base.Update(enemy);

        AIEnemyHealer enemyHealer = (AIEnemyHealer)enemy;
        AIEnemy target = enemyHealer.TargetToHeal;
        if (target != null)
        {
            // A dead or missing target cancels the heal even in the middle of its animation, and
            // resets the phase so the next heal starts from the wind-up.
            if (enemyHealer.TargetToHeal.CurrentHealth <= 0)
            {
                enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
                enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
            }
        }
        else
        {
            enemy.SetState(AIStatesContainer.GetInstance().StateIdle);
            enemy.AttackState = AIEnemy.ATTACK_STATE.IDLE;
        }
    }

    public override void ApplyAttackResult(AIEnemy enemy)
    {
        AIEnemyHealer enemyHealer = (AIEnemyHealer)enemy;
        AIEnemy target = enemyHealer.TargetToHeal;

        if (target != null && !target.IsDead)
        {
            // Healing is applied as negative damage of the healer's Damage value.
            target.ApplyDamage(-enemyHealer.Damage, true);

            GameObject healingParticlePrefab = enemyHealer.GetHealingFX();

            if (healingParticlePrefab != null)
            {
                bool spawnNewFX = true;

                // Looks for a healing FX already parented to the target by a name match that only
                // needs to contain the prefab name. A match is re-enabled instead of spawned
                // again, so repeated heals don't pile up effects on one unit.
                for (int i = 0; i < target.transform.childCount; i++)
                {
                    Transform child = target.transform.GetChild(i);
                    if (child.name.Contains(healingParticlePrefab.name))
                    {
						if (!child.gameObject.activeInHierarchy)
						{
							child.gameObject.SetActive(true);
						}

						spawnNewFX = false;
                        break;
                    }
                }

                if (spawnNewFX)
                {
                    Transform fx = PoolBoss.SpawnInPool(healingParticlePrefab.transform, target.transform.position, Quaternion.identity);
                    // Parenting to the target makes the effect follow it and lets the search above
                    // find it on the next heal.
                    fx.parent = target.transform;
					fx.gameObject.SetActive(true);
                }
            }
        }
    }
}

public class AIStateIdle : AIState
{
    public AIStateIdle()
    {
        m_state = State.Idle;
    }

    public override void Update(AIEnemy enemy)
    {
        AIAnimationController handler = enemy.AnimationController;

        // Starts the idle clip only when it is not already playing, so the clip isn't restarted
        // every frame.
        if (!handler.IsIdle())
        {
            handler.PlayIdle();
        }
    }
}

public class AIStateMove : AIState
{
    public AIStateMove()
    {
        m_state = State.Moving;
    }

    public override void Update(AIEnemy enemy)
    {
        AIAnimationController handler = enemy.AnimationController;

        if (!handler.IsMoving())
        {
            // Stops whatever clip is running, such as the attack recovery, before starting the
            // walk clip.
            handler.GetAnimation().Stop();
            handler.PlayMove();
        }

        //move enemy

        Vector3 localPos = enemy.transform.position;

        // Vector3.left.x is -1, so the enemy walks toward -X at CurrentSpeed units per second; at
        // speed 2 and 60 fps that is about 0.033 units per frame.
        localPos.x += Time.deltaTime * enemy.CurrentSpeed * Vector3.left.x;
        enemy.transform.position = localPos;
    }
}

public class AIStateStuned : AIState
{
    public AIStateStuned()
    {
        m_state = State.Stuned;
    }

    public override void Update(AIEnemy enemy)
    {
        // This state plays no animation and does not move the enemy; the only exit shown here is
        // death, when health is 0 or below.
        if (enemy.CurrentHealth <= 0)
        {
            enemy.SetState(AIStatesContainer.GetInstance().StateDie);
        }
    }
}

public class AIStateSummon : AIStateAttack
{
    public AIStateSummon()
    {
        m_state = State.Summoning;
    }

    public override void Update(AIEnemy enemy)
    {
        base.Update(enemy);
    }

    public override void ApplyAttackResult(AIEnemy enemy)
    {
        // With "as", a non-summoner yields null, and the next line then throws
        // NullReferenceException.
        AIEnemySummoner unit = enemy as AIEnemySummoner;

        Vector3 spawnPosition = unit.SpawnPosition.position;

        Transform summonedUnit = PoolBoss.SpawnInPool(unit.SummonUnit.transform, spawnPosition, Quaternion.identity);
        // The summoned unit faces -X like every other walking enemy.
        summonedUnit.transform.LookAt(summonedUnit.position + Vector3.left);

        Game.GetInstance().OnEnemySummoned(summonedUnit.gameObject);

        unit.PlaySpawnEffect();
    }
}

/// <summary>
/// The states are built once with the container. Since all enemies share them, per-enemy data must
/// live on AIEnemy and never in a state field.
/// </summary>
public class AIStatesContainer : Singleton<AIStatesContainer>
{
    private AIStateIdle m_idle = new AIStateIdle();
    private AIStateMove m_move = new AIStateMove();
    private AIStateDie m_die = new AIStateDie();
    private AIStateAttackMelee m_attackMelee = new AIStateAttackMelee();
    private AIStateAttackRange m_attackRange = new AIStateAttackRange();
    private AIStateHeal m_heal = new AIStateHeal();
    private AIStateStuned m_stuned = new AIStateStuned();
    private AIStateSummon m_summon = new AIStateSummon();

    public AIStateIdle StateIdle
    {
        get { return m_idle; }
    }

    public AIStateMove StateMove
    {
        get { return m_move; }
    }

    public AIStateDie StateDie
    {
        get { return m_die; }
    }

	public AIStateStuned StateStuned
	{
		get { return m_stuned; }
	}

    //Attack states

    public AIStateAttackMelee StateAttackMelee
    {
        get { return m_attackMelee; }
    }

    public AIStateAttackRange StateAttackRange
    {
        get { return m_attackRange; }
    }

    public AIStateHeal StateHeal
    {
        get { return m_heal; }
    }

    public AIStateSummon StateSummon
    {
        get { return m_summon; }
    }

    /// <summary>
    /// Hides the base GetInstance with a typed version, so callers get AIStatesContainer without
    /// casting.
    /// </summary>
    public static new AIStatesContainer GetInstance()
    {
        return (AIStatesContainer)mInstance;
    }
}

using UnityEngine;

/// <summary>
/// An enemy unit: walks toward negative x until it reaches the castle, then attacks it. The
/// behaviour of each state lives in AIStates.cs; this class holds the per-enemy data and picks the
/// next state whenever the unit is idle or moving.
/// </summary>
public class AIEnemy : MonoBehaviour
{
    public enum EUnitType
    {
        Ground,
        Air
    }

    public enum ATTACK_STATE
    {
        IDLE,
        ATTACK_IN,
        ATTACK_OUT
    }

    [SerializeField]
    private EUnitType m_unitType = EUnitType.Ground;
    [SerializeField]
    private float m_health = 10.0f;
    [SerializeField]
    private float m_speed = 1.0f;
    [SerializeField]
    private float m_damage = 1.0f;
    [SerializeField]
    private int m_currencyReward;
    [SerializeField]
    private int m_expReward;
    [SerializeField]
    private bool m_isBoss;

    /// <summary>
    /// How far in front of the castle collider the unit stops to attack; 0 means at the wall.
    /// </summary>
    [SerializeField]
    protected float m_attackDistance;

    /// <summary>
    /// Seconds spent idle between two attacks.
    /// </summary>
    [SerializeField]
    private float m_attackDelay = 0.5f;

    [SerializeField, Header("Animation")]
    private Animation m_animation;
    [SerializeField]
    private string m_animIdle = "Idle";
    [SerializeField]
    private string m_animMove = "Move";
    [SerializeField]
    private string m_animAttackIn = "AttackIn";
    [SerializeField]
    private string m_animAttackOut = "AttackOut";
    [SerializeField]
    private string m_animDie = "Die";

    private float m_currentHealth;
    private float m_speedReduction;
    private float m_idleTime;
    private bool m_isDead;
    private ATTACK_STATE m_attackState;
    private AIState m_currentState;
    private AIState m_previousState;
    private AIAnimationController m_animationController;

    #region Unity_Methods
    void Awake()
    {
        if (m_animation == null)
        {
            m_animation = GetComponentInChildren<Animation>();
        }

        // StateMove stops the Animation directly, so a unit without one gets an empty one.
        if (m_animation == null)
        {
            m_animation = gameObject.AddComponent<Animation>();
        }

        m_animationController = new AIAnimationController(m_animation, m_animIdle, m_animMove, m_animAttackIn, m_animAttackOut, m_animDie);
    }

    /// <summary>
    /// A pooled copy starts over on every spawn: full health, base speed, alive and moving.
    /// </summary>
    void OnEnable()
    {
        m_currentHealth = m_health;
        m_speedReduction = 0.0f;
        m_idleTime = 0.0f;
        m_isDead = false;
        m_attackState = ATTACK_STATE.IDLE;
        m_currentState = null;
        m_previousState = null;

        if (collider != null)
        {
            collider.enabled = true;
        }

        AIStatesContainer states = AIStatesContainer.GetInstance();
        if (states != null)
        {
            SetState(states.StateMove);
        }
    }

    void Update()
    {
        AIStatesContainer states = AIStatesContainer.GetInstance();
        if (states == null)
        {
            return;
        }

        if (m_currentState == null)
        {
            SetState(states.StateMove);
        }

        ChooseState(states);

        m_currentState.Update(this);
    }
    #endregion

    /// <summary>
    /// Only an idle or moving unit decides anew; attacks, stuns and death run to their end.
    /// </summary>
    private void ChooseState(AIStatesContainer states)
    {
        AIState.State state = m_currentState.GetState();

        if (state == AIState.State.Moving)
        {
            if (HasReachedTarget())
            {
                StartAttack(states);
            }
        }
        else if (state == AIState.State.Idle)
        {
            m_idleTime += Time.deltaTime;

            if (!HasReachedTarget())
            {
                SetState(states.StateMove);
            }
            else if (m_idleTime >= m_attackDelay)
            {
                StartAttack(states);
            }
        }
    }

    private void StartAttack(AIStatesContainer states)
    {
        AIState attackState = GetAttackState(states);

        // Without an attack the unit waits idle where it stopped.
        if (attackState == null)
        {
            SetState(states.StateIdle);
            return;
        }

        m_attackState = ATTACK_STATE.IDLE;
        SetState(attackState);
    }

    /// <summary>
    /// True once the unit's front is within the attack distance of the castle's front (positive x
    /// side, where the units come from).
    /// </summary>
    protected virtual bool HasReachedTarget()
    {
        Game game = Game.GetInstance();
        if (game == null || game.GetCastle() == null || game.GetCastle().collider == null)
        {
            return false;
        }

        float castleFront = game.GetCastle().collider.bounds.max.x;
        float unitFront = (collider != null) ? collider.bounds.min.x : transform.position.x;

        return unitFront - m_attackDistance <= castleFront;
    }

    protected virtual AIState GetAttackState(AIStatesContainer states)
    {
        return states.StateAttackMelee;
    }

    /// <summary>
    /// Exits the current state and enters the new one, keeping the old one for
    /// GoToPreviousState. Setting the current state again does nothing, and a dying unit never
    /// leaves StateDie.
    /// </summary>
    public void SetState(AIState state)
    {
        if (state == null || state == m_currentState)
        {
            return;
        }

        if (m_currentState != null)
        {
            if (m_currentState.GetState() == AIState.State.Dying)
            {
                return;
            }

            m_currentState.Exit(this);
        }

        m_previousState = m_currentState;
        m_currentState = state;

        if (state.GetState() == AIState.State.Idle)
        {
            m_idleTime = 0.0f;
        }

        m_currentState.Enter(this);
    }

    /// <summary>
    /// Returns to the state held before the last change (e.g. after a stun); an interrupted attack
    /// starts again from its wind-up.
    /// </summary>
    public void GoToPreviousState()
    {
        if (m_currentHealth <= 0.0f)
        {
            return;
        }

        AIState previous = m_previousState;
        if (previous == null)
        {
            previous = AIStatesContainer.GetInstance().StateMove;
        }

        m_attackState = ATTACK_STATE.IDLE;
        SetState(previous);
    }

    /// <summary>
    /// Reduces the speed by an amount; a negative amount gives it back.
    /// </summary>
    public void ReduceSpeed(float amount)
    {
        m_speedReduction += amount;
    }

    /// <summary>
    /// Negative damage heals, up to the maximum health. Reaching no health turns the collider off
    /// and starts StateDie, once. The second argument is true for direct hits and heals, false for
    /// poison ticks.
    /// </summary>
    public void ApplyDamage(float damage, bool isDirectHit)
    {
        if (m_currentHealth <= 0.0f)
        {
            return;
        }

        m_currentHealth -= damage;

        if (m_currentHealth > m_health)
        {
            m_currentHealth = m_health;
        }

        if (m_currentHealth <= 0.0f)
        {
            m_currentHealth = 0.0f;

            if (collider != null)
            {
                collider.enabled = false;
            }

            SetState(AIStatesContainer.GetInstance().StateDie);
        }
    }

    /// <summary>
    /// Called by StateDie once the body has sunk, before it goes back to the pool.
    /// </summary>
    public void OnDeath()
    {
        Game game = Game.GetInstance();
        if (game != null)
        {
            game.OnEnemyDied(this);
        }
    }

    public bool IsBoss()
    {
        return m_isBoss;
    }

    #region Properties
    public EUnitType UnitType
    {
        get { return m_unitType; }
    }

    public float Health
    {
        get { return m_health; }
    }

    public float CurrentHealth
    {
        get { return m_currentHealth; }
    }

    public float Damage
    {
        get { return m_damage; }
    }

    public float Speed
    {
        get { return m_speed; }
    }

    public float CurrentSpeed
    {
        get { return Mathf.Max(0.0f, m_speed - m_speedReduction); }
    }

    public int CurrencyReward
    {
        get { return m_currencyReward; }
    }

    public int ExpReward
    {
        get { return m_expReward; }
    }

    public bool IsDead
    {
        get { return m_isDead; }
        set { m_isDead = value; }
    }

    public ATTACK_STATE AttackState
    {
        get { return m_attackState; }
        set { m_attackState = value; }
    }

    public AIAnimationController AnimationController
    {
        get { return m_animationController; }
    }
    #endregion
}

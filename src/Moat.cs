/*
 * Slows any AIEnemy while it is inside this trigger, taking a percentage of its Speed on entry and
 * adding the same amount back on exit.
 */
using UnityEngine;

public class Moat : MonoBehaviour
{
    [SerializeField]
    private float m_speedReductionPct;

    #region Unity_Methods
    void OnTriggerEnter(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();

        if (enemy != null)
        {
            float speedReduction = (m_speedReductionPct * enemy.Speed) / 100f;

            enemy.ReduceSpeed(speedReduction);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();

        if (enemy != null)
        {
            float speedReduction = (m_speedReductionPct * enemy.Speed) / 100f;

            // Recomputed from the current percentage, so 25% of 8 removes 2 and returns 2 only if
            // SpeedReductionPct did not change between entry and exit.
            enemy.ReduceSpeed(-speedReduction);
        }
    }
    #endregion

    public float SpeedReductionPct
    {
        get
        {
            return m_speedReductionPct;
        }
        set
        {
            m_speedReductionPct = value;
        }
    }
}

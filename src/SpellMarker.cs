using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawned by GameScene_Gameplay when a spell slot is touched. The next tap on the field places
/// the marker there and casts the slot's spell if the mana still pays for it and the slot is not
/// cooling down: mana is spent, the slot's cooldown starts and the spell prefab is spawned. Either
/// way shooting is enabled again.
/// A tap on an ignored tag (the HUD's spell collider) does not cast.
/// </summary>
public class SpellMarker : MonoBehaviour
{
    [SerializeField]
    private string m_raycastLayer = "Default";
    [SerializeField]
    private string[] m_ignoreTags = new string[0];
    [SerializeField]
    private float m_radius = 3.0f;

    private UISpellSlot m_spellSlot;
    private bool m_isWaitingFirstFrame;

    void OnEnable()
    {
        m_spellSlot = null;
        // The touch that opened the marker must not also cast it.
        m_isWaitingFirstFrame = true;
    }

    void Update()
    {
        if (m_isWaitingFirstFrame)
        {
            m_isWaitingFirstFrame = false;
            return;
        }

        if (m_spellSlot == null || UIActions.GetInstance().IsAnyPopUpActive() || !Input.GetMouseButtonDown(0))
        {
            return;
        }

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        if (!Physics.Raycast(ray, out hit, 1000f, 1 << LayerMask.NameToLayer(m_raycastLayer)))
        {
            return;
        }

        for (int i = 0; i < m_ignoreTags.Length; ++i)
        {
            if (hit.transform.tag == m_ignoreTags[i])
            {
                return;
            }
        }

        // A spell cast on an enemy lands where it stands, not where the ray meets its collider.
        AIEnemy enemy = hit.transform.GetComponent<AIEnemy>();
        transform.position = enemy != null ? enemy.transform.position : hit.point;

        // Another marker's spell may have spent the mana, or cast this slot's spell and started its
        // cooldown, since this slot was touched: then this one goes without casting.
        Player player = Game.GetInstance().GetPlayer();
        if (!m_spellSlot.IsCooldown() && player.CurrentMana >= m_spellSlot.SpellDef.ManaCost)
        {
            Cast();
        }

        player.SetShootingEnabled(true);
        m_spellSlot = null;
        PoolBoss.Despawn(transform);
    }

    /// <summary>
    /// A spell prefab with SpellMovable carries the hit along its way; any other spell hits every
    /// enemy within the marker's radius at once.
    /// </summary>
    private void Cast()
    {
        Game game = Game.GetInstance();
        Player player = game.GetPlayer();
        SkillSpellDef spellDef = m_spellSlot.SpellDef;
        Vector3 position = transform.position;

        player.SpendMana(spellDef.ManaCost);
        m_spellSlot.StartCooldown();
        game.UsedSpell = true;

        float damage = player.GetSpellDamage(SkillSystem.GetSkillValue(spellDef.ID));
        SpellMovable movable = null;

        if (spellDef.ParticlePrefab != null)
        {
            Transform spell = PoolBoss.SpawnInPool(spellDef.ParticlePrefab.transform, position, Quaternion.identity);
            movable = spell.GetComponent<SpellMovable>();
        }

        if (movable != null)
        {
            movable.Initialise(damage, spellDef.Effect);
        }
        else
        {
            List<AIEnemy> enemies = game.GetClosestEnemies(position, m_radius);
            for (int i = 0; i < enemies.Count; i++)
            {
                if (enemies[i] != null && !enemies[i].IsDead)
                {
                    SpellMovable.HitEnemy(enemies[i], damage, spellDef.Effect);
                }
            }
        }
    }

    public UISpellSlot SpellSlot
    {
        set { m_spellSlot = value; }
    }
}

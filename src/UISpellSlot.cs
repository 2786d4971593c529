using UnityEngine;

/// <summary>
/// A spell button on the gameplay HUD. A touch goes to GameScene_Gameplay, which places a
/// SpellMarker; the marker starts this slot's cooldown when the spell is cast.
/// </summary>
public class UISpellSlot : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UISlider m_cooldownBar;

    private SkillSpellDef m_spellDef;
    private float m_cooldownTime;

    void Update()
    {
        if (m_cooldownTime > 0.0f)
        {
            m_cooldownTime -= Time.deltaTime;

            if (m_cooldownTime < 0.0f)
            {
                m_cooldownTime = 0.0f;
            }

            UpdateCooldownBar();
        }
    }

    public void SetSpell(SkillDef spellDef)
    {
        m_spellDef = spellDef as SkillSpellDef;
        m_cooldownTime = 0.0f;

        if (m_spellDef != null)
        {
            m_icon.spriteName = m_spellDef.SlotSpriteName;
        }

        UpdateCooldownBar();
    }

    public bool IsCooldown()
    {
        return m_cooldownTime > 0.0f;
    }

    public void StartCooldown()
    {
        m_cooldownTime = (m_spellDef != null) ? m_spellDef.Cooldown : 0.0f;
        UpdateCooldownBar();
    }

    /// <summary>
    /// NGUI click on the slot (also what the button's wiring calls).
    /// </summary>
    public void OnClick()
    {
        if (m_spellDef == null)
        {
            return;
        }

        GameScene_Gameplay[] scenes = FindObjectsOfType<GameScene_Gameplay>();
        if (scenes.Length > 0)
        {
            scenes[0].OnSpellSlotTouched(this);
        }
    }

    /// <summary>
    /// The bar shows the share of the cooldown still to run: full right after a cast, empty when
    /// ready.
    /// </summary>
    private void UpdateCooldownBar()
    {
        float cooldown = (m_spellDef != null) ? m_spellDef.Cooldown : 0.0f;
        m_cooldownBar.value = (cooldown > 0.0f) ? m_cooldownTime / cooldown : 0.0f;
    }

    public SkillSpellDef SpellDef
    {
        get { return m_spellDef; }
    }
}

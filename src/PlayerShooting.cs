/*
 * Fires the player's equipped weapon at the point the player taps or clicks. OnEnable caches game
 * data and works out, from the multiple-arrows skill, how many arrows each shot fires. Start
 * spawns the weapon model under the attachment and sets both shoot animations to the player's
 * attack speed. Update starts ShootCoroutine on input when no shot, animation or popup is in
 * progress. The coroutine raycasts, turns the body toward the hit, then spawns one projectile per
 * arrow, with damage and effects chosen by arrow number and skill level.
 */
using UnityEngine;

public class PlayerShooting : MonoBehaviour
{
    /// <summary>
    /// Seconds the body takes to turn toward the target; the coroutine waits this long before the
    /// shoot animation plays.
    /// </summary>
    private const float BODY_ROTATION_TIME = 0.1f;

    [SerializeField]
    private Transform m_weaponAttachment = null;

    [SerializeField]
    private GameObject m_projectile = null;

    [SerializeField]
    private string m_raycastLayer = string.Empty;

    /// <summary>
    /// Tags of raycast hits that cancel the shot without firing.
    /// </summary>
    [SerializeField]
    private string[] m_ignoreTags = null;

    [SerializeField]
    private Player m_player = null;

    [SerializeField]
    private GameObject m_bodyManipulator = null;

    [SerializeField]
    private Animation m_animation = null;

    private bool m_isShootingEnabled = true;
    
    private GameObject m_weaponObj = null;
    private WeaponDef m_weaponDef = null;
    private bool m_isCurrentlyShooting = false;
    /// <summary>
    /// Arrows per shot, set to 1, 2 or 3 in OnEnable.
    /// </summary>
    private int m_arrowsCount = 1;

    /// <summary>
    /// The extra arrows gain damage chances, effects, stun and penetration at level thresholds
    /// checked in ShootCoroutine.
    /// </summary>
    private int m_multipleArrowsSkillLevel = 0;
    /// <summary>
    /// Damage percentage of the second arrow; the third arrow gets half of it.
    /// </summary>
    private float m_multipleArrowsSkillValue = 0;

    private GameData m_gameData = null;
    private GameDataPlayer m_playerData = null;
    private Inventory m_inventory = null;
    private GameDataAssets m_assetsData = null;
    private Transform m_bodyManipulatorTransform = null;
    private LayerMask m_attackableLayer;
    /// <summary>
    /// Reused for every shot, so no new wait object is made per shot.
    /// </summary>
    private WaitForSeconds m_waitForSeconds = new WaitForSeconds(BODY_ROTATION_TIME);

    private void OnEnable()
    {
        m_gameData = GameData.GetInstance();
        if (m_gameData == null)
        {
            // With no game data, the caches stay null and PlayerInventory returns null, so Start
            // makes no weapon.
            return;
        }
        m_playerData = m_gameData.GetPlayerData();
        m_inventory = m_gameData.GetInventory();
        m_assetsData = m_gameData.GetAssetsData();
        m_bodyManipulatorTransform = m_bodyManipulator.transform;

        // For example, a skill level of 10 gives 2 arrows, and 15 or more gives 3; without the
        // skill, a shot fires one arrow.
        if (m_playerData.HasSkill("skill_multiplearrows"))
        {
            m_arrowsCount = 2;

            m_multipleArrowsSkillLevel = m_playerData.GetSkillLevel("skill_multiplearrows");
            m_multipleArrowsSkillValue = SkillSystem.GetSkillValue("skill_multiplearrows");
            if (m_multipleArrowsSkillLevel >= 15)
            {
                m_arrowsCount = 3;
            }
        }

        // Converts the layer name to a layer index; the raycast later shifts 1 by this index to
        // build its mask.
        m_attackableLayer = LayerMask.NameToLayer(m_raycastLayer);
        // Clears the guard, because OnDisable can stop a shot coroutine before it resets the flag.
        m_isCurrentlyShooting = false;
    }

    private void OnDisable()
    {
        //clear runnimg cotoutine while scen disable to avoid round continue after retry
        StopAllCoroutines();
    }

    private void Start()
    {
        // Without game data or an equipped weapon no weapon object is created, and Update then
        // fires no shot.
        if (PlayerInventory == null)
        {
            return;
        }

        m_weaponDef = PlayerInventory.GetEquippedWeapon();
        if (m_weaponDef == null)
        {
            return;
        }

        m_weaponObj = Instantiate(m_weaponDef.WeaponPrefab) as GameObject;
        m_weaponObj.transform.parent = m_weaponAttachment;
        m_weaponObj.transform.localPosition = Vector3.zero;
        m_weaponObj.transform.localRotation = Quaternion.identity;
        m_weaponObj.transform.localScale = Vector3.one;

        // Both shoot animations play at attack speed, so a faster attack also shortens how long
        // Update waits for ANIM_SHOOT to finish.
        float animSpeed = m_player.AttackSpeed;
        m_animation[PlayerAnimations.ANIM_SHOOT].speed = animSpeed;
        m_weaponObj.animation[PlayerAnimations.ANIM_WEAPON_SHOOT].speed = animSpeed;
    }


    private void Update()
    {
        // A tap is ignored while the previous shot is still animating or running, while a popup
        // is open, or when Start made no weapon to shoot with.
        if (m_animation.IsPlaying(PlayerAnimations.ANIM_SHOOT) || UIActions.GetInstance().IsAnyPopUpActive() || m_isCurrentlyShooting || m_weaponObj == null)
        {
            return;
        }

        if (m_isShootingEnabled)
        {
            // On mobile, any touch that is not ending fires, so holding a finger fires again each
            // time the previous shot finishes.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
            {
                if (Input.touchCount <= 0)
                {
                    return;
                }
                Touch touch = Input.touches[0];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    return;
                }

                Ray ray = Camera.main.ScreenPointToRay(touch.position);
                StartCoroutine(ShootCoroutine(ray));
            }
            else if (Input.GetMouseButtonDown(0) || Input.GetButton("Fire1"))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                StartCoroutine(ShootCoroutine(ray));
            }
        }
    }

    private System.Collections.IEnumerator ShootCoroutine(Ray ray)
    {
        if (m_isCurrentlyShooting)
        {
            yield break;
        }
        // Set on the coroutine's first, synchronous step, so Update's check blocks further taps
        // right away.
        m_isCurrentlyShooting = true;

        RaycastHit hit;
        // Only hits within 1000 units on the attackable layer count; a miss fires nothing and just
        // clears the flag.
        if (Physics.Raycast(ray, out hit, 1000f, 1 << m_attackableLayer))
        {
            string hitTag = hit.transform.tag;
            for (int i = 0; i < m_ignoreTags.Length; ++i)
            {
                if (hitTag == m_ignoreTags[i])
                {
                    m_isCurrentlyShooting = false;
                    yield break;
                }
            }

            Vector3 hitPosition;
            // Enemies are aimed at the world-space centre of their capsule collider rather than
            // the surface point that was hit.
            if (hit.transform.tag == ThreeDefenders.TAG.ENEMY)
            {
                Transform hitTransform = hit.transform;
                hitPosition = hitTransform.TransformPoint((hitTransform.collider as CapsuleCollider).center);
            }
            else
            {
                hitPosition = hit.point;
            }

            Vector3 bodyOrigin = m_bodyManipulatorTransform.position;
            Quaternion rotation = Quaternion.LookRotation(hitPosition - bodyOrigin);
            // The tween and the wait both last BODY_ROTATION_TIME, so arrows leave once the body
            // faces the target.
            LeanTween.rotate(m_bodyManipulatorTransform.gameObject, rotation.eulerAngles, BODY_ROTATION_TIME);
            yield return m_waitForSeconds;

            m_animation.Play(PlayerAnimations.ANIM_SHOOT);
            m_weaponObj.animation.Play(PlayerAnimations.ANIM_WEAPON_SHOOT);

            Vector3 arrowOrigin = m_weaponAttachment.position;
            Vector3 targetPosition = new Vector3();
            float offset = 0.0f;
            // Arrow 1 aims straight at the target, arrow 2 at z minus 1.5 and arrow 3 at z plus
            // 1.5. For example, a hit at z=10 gives targets at 10, 8.5 and 11.5.
            for (int i = 1; i <= m_arrowsCount ; ++i)
            {
                if (i == 2)
                {
                    offset = -1.5f;
                }
                else if (i == 3)
                {
                    offset = 1.5f;
                }

                targetPosition.x = hitPosition.x;
                targetPosition.y = hitPosition.y;
                targetPosition.z = hitPosition.z + offset;

                Vector3 arrowDirection = targetPosition - arrowOrigin;
                arrowDirection.Normalize();

                Transform shootProjectile = PoolBoss.SpawnInPool(m_projectile.transform, arrowOrigin, Quaternion.identity);
                MasterAudio.PlaySound("bow_release_arrow");
                shootProjectile.transform.LookAt(arrowOrigin + arrowDirection);
                Projectile projectileScript = shootProjectile.GetComponent<Projectile>();

                if (projectileScript != null)
                {
                    projectileScript.OwnerTag = m_player.tag;

                    // While single shot is active, a qualifying arrow carries only the single-shot
                    // effect, and no damage or other effects are set. Arrow 1 always qualifies,
                    // arrow 2 from level 20 and arrow 3 from level 30.
                    if ((i == 1
                        || (i == 2 && m_multipleArrowsSkillLevel >= 20)
                        || (i == 3 && m_multipleArrowsSkillLevel >= 30))
                        && m_player.IsSingleShot())
                    {
                        SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_singleshot");
                        projectileScript.AddEffect(skillDef.Effect.GetComponent<Effect>());
                    }
                    else
                    {
                        bool isCriticalDamage = false;
                        // Extra arrows can roll critical damage only from level 5 for arrow 2 or
                        // level 15 for arrow 3; otherwise they use normal damage.
                        if (i == 1
                            || (i == 2 && m_multipleArrowsSkillLevel >= 5)
                            || (i == 3 && m_multipleArrowsSkillLevel >= 15))
                        {
                            isCriticalDamage = m_player.IsCriticalDamage();
                        }

                        float damagePercentage = 100.0f;
                        if (i == 2)
                        {
                            damagePercentage = m_multipleArrowsSkillValue;
                        }
                        else if (i == 3)
                        {
                            damagePercentage = m_multipleArrowsSkillValue / 2.0f;
                        }
                        // For example, with a skill value of 60 and base damage of 50, arrow 1
                        // deals 50, arrow 2 deals 30 and arrow 3 deals 15.
                        float damage = (damagePercentage * m_player.GetDamage(isCriticalDamage)) / 100.0f;
                        projectileScript.Damage = damage;


                        // Extra arrows get the weapon effect from level 25 for arrow 2 and 35 for
                        // arrow 3. The break attaches only the first effect whose prefab has an
                        // Effect component.
                        if (i == 1
                            || (i == 2 && m_multipleArrowsSkillLevel >= 25)
                            || (i == 3 && m_multipleArrowsSkillLevel >= 35))
                        {
                            for (int k = 0; k < m_weaponDef.EffectsCount; ++k)
                            {
                                EffectBaseDef effectDef = PlayerInventory.GetWeaponEffect(m_weaponDef, k);
                                GameObject effectObj = effectDef.EffectPrefab;
                                if (effectObj != null)
                                {
                                    Effect effect = effectObj.GetComponent<Effect>();
                                    if (effect != null)
                                    {
                                        effect.SetEffectDef(effectDef);
                                        effect.Initialise();
                                        projectileScript.AddEffect(effect);
                                        break;
                                    }
                                }
                            }
                        }

                        if (m_player.IsArrowStun())
                        {
                            // Stun reaches arrow 2 from level 10 and arrow 3 from level 20.
                            if (i == 1
                                || (i == 2 && m_multipleArrowsSkillLevel >= 10)
                                || (i == 3 && m_multipleArrowsSkillLevel >= 20))
                            {
                                SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_stunningarrow");
                                projectileScript.AddEffect(skillDef.Effect.GetComponent<Effect>());
                            }
                        }

                        // Push-back goes only on the first arrow; the force is set on the skill's
                        // effect component before that effect is added.
                        if (i == 1 && m_playerData.HasSkill("skill_repeal"))
                        {
                            SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_repeal");
                            EffectPushBack pushEffect = skillDef.Effect.GetComponent<Effect>() as EffectPushBack;
                            pushEffect.Force = SkillSystem.GetSkillValue("skill_repeal");
                            projectileScript.AddEffect(pushEffect);
                        }

                        if (isCriticalDamage)
                        {
                            SkillDef skillDef = m_assetsData.GetSkillAssetByID("skill_criticalshot");
                            projectileScript.AddEffect(skillDef.Effect.GetComponent<Effect>());
                        }
                    }

                    // Penetration is set in both branches; extra arrows get it from level 15 for
                    // arrow 2 and 25 for arrow 3.
                    if (i == 1
                        || (i == 2 && m_multipleArrowsSkillLevel >= 15)
                        || (i == 3 && m_multipleArrowsSkillLevel >= 25))
                    {
                        projectileScript.CanPenetrate = m_player.IsArrowPenetrate();
                    }
                }
            }
        }

        // Reached after a miss or once all arrows have spawned, letting Update accept the next
        // tap.
        m_isCurrentlyShooting = false;
    }

    public void SetShootingEnabled(bool isEnabled)
    {
        m_isShootingEnabled = isEnabled;
    }

    /// <summary>
    /// Fetches the inventory lazily if it was not cached; returns null whenever game data was
    /// missing in OnEnable.
    /// </summary>
    private Inventory PlayerInventory
    {
        get
        {
            if (m_gameData == null)
            {
                return null;
            }
            if (m_inventory == null)
            {
                m_inventory = m_gameData.GetInventory();
            }
            return m_inventory;
        }
    }
}

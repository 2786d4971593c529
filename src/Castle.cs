/*
 * Assembles the castle from the player's owned skills and turns incoming hits into damage, sounds,
 * shakes and visible destruction. Initialise switches every optional piece off, enables one moat
 * variant, one wall level and any allowed ballistas, passes the player's maximum health to the
 * chosen CastleLevel, then prunes unused pieces in Optimise. ApplyDamage lets the player take or
 * deflect the hit first, then forwards it to the active level and drives cues from the player's
 * remaining health percentage. Initialise must run first, since the current level is only chosen
 * there.
 */
using UnityEngine;

public class Castle : MonoBehaviour
{
    [SerializeField]
    private CastleLevel[] m_castleLevels;
    [SerializeField]
    private GameObject m_moatBase;
    [SerializeField]
    private GameObject m_moat;
	[SerializeField]
	private GameObject m_lavaDyke;
    [SerializeField]
    private Player m_player;
    [SerializeField]
    private AITowerBallista m_ballista1;
    [SerializeField]
    private AITowerBallista m_ballista2;
    [SerializeField]
    private Transform m_damageLocation;
    [SerializeField]
    private GameObject m_deflectionEffectPrefab;
    [SerializeField]
    private CameraShake m_cameraClassicShake;
    [SerializeField]
    private CameraShake m_cameraTPSShake;

    private CastleLevel m_currentCastleLevel;
    /// <summary>
    /// Number of threshold cues already played, 0 to 4: medium cues at 75, 50 and 25 percent, then
    /// the destroyed cue at 0.
    /// </summary>
    private int m_soundIndex;

    public void Initialise()
    {
        GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();

        // Moat
        m_moat.SetActive(false);

        // MoatBase
        m_moatBase.SetActive(false);

        // Lava Dyke
        m_lavaDyke.SetActive(false);

        // Ballista 1
        m_ballista1.gameObject.SetActive(false);

        // Ballista 2
        m_ballista2.gameObject.SetActive(false);

        // Walls
        for(int i = 0; i < m_castleLevels.Length; ++i)
        {
            m_castleLevels[i].gameObject.SetActive(false);
        }

        // The lava dyke replaces the moat instead of adding to it, and takes its slow-down from
        // the moat skill; only its damage comes from the lava dyke skill.
        if (playerData.HasSkill("skill_lavadyke"))
        {
            m_moatBase.SetActive(true);

            m_lavaDyke.SetActive(true);
			LavaDyke lavaScript = m_lavaDyke.GetComponent<LavaDyke>();
			lavaScript.SpeedReductionPct = SkillSystem.GetSkillValue("skill_moat");
            lavaScript.Damage = SkillSystem.GetSkillValue("skill_lavadyke");
        }
        else if (playerData.HasSkill("skill_moat"))
        {
            m_moatBase.SetActive(true);

            m_moat.SetActive(true);
            m_moat.GetComponent<Moat>().SpeedReductionPct = SkillSystem.GetSkillValue("skill_moat");
        }

        // Only the highest owned wall skill counts, so m_castleLevels needs five entries ordered
        // wall1 to wall5; ballistas are enabled only with the fifth wall.
        if (playerData.HasSkill("skill_wall5"))
        {
            m_castleLevels[4].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[4];
            if(playerData.HasSkill("skill_ballista1"))
            {
                m_ballista1.gameObject.SetActive(true);
                m_ballista1.Owner = m_player.tag;
                m_ballista1.Damage = SkillSystem.GetSkillValue("skill_ballista1");
            }
            if(playerData.HasSkill("skill_ballista2"))
            {
                m_ballista2.gameObject.SetActive(true);
                m_ballista2.Owner = m_player.tag;
                m_ballista2.Damage = SkillSystem.GetSkillValue("skill_ballista2");
            }
        }
        else if (playerData.HasSkill("skill_wall4"))
        {
            m_castleLevels[3].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[3];
        }
        else if (playerData.HasSkill("skill_wall3"))
        {
            m_castleLevels[2].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[2];
        }
        else if (playerData.HasSkill("skill_wall2"))
        {
            m_castleLevels[1].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[1];
        }
        else
        {
            m_castleLevels[0].gameObject.SetActive(true);
            m_currentCastleLevel = m_castleLevels[0];
        }

        // Castle health equals the player's maximum health; the level splits it across its wall
        // sections.
        m_currentCastleLevel.Initialise(m_player.GetMaxHealth());

        Optimise();

        m_soundIndex = 0;
    }

    public void ApplyDamage(float damage, Vector3 damageLocation)
    {
        bool isDefended = false;
		m_player.ApplyDamage(damage, out isDefended);
        
        // x and y come from the fixed wall point and z from the hit, which is also the axis
        // CastleLevel uses to pick a wall section.
        Vector3 effectLocation;
        effectLocation.x = m_damageLocation.position.x;
        effectLocation.y = m_damageLocation.position.y;
        effectLocation.z = damageLocation.z;

        if(isDefended)
        {
            PoolBoss.SpawnInPool(m_deflectionEffectPrefab.transform, effectLocation, Quaternion.identity);
            // A deflected hit ends here, with no wall damage, sound, shake or phase change.
            return;
        }
        else
        {
            PoolBoss.SpawnInPool(m_currentCastleLevel.GetImpactEffectHit().transform, effectLocation, Quaternion.identity);
        }

        m_currentCastleLevel.ApplyDamage(damage,damageLocation);

        //sound
        int currentHealth = (int)((m_player.CurrentHealth / m_player.MaxHealth) * 100);
        // currentHealth is a truncated percentage, e.g. 749 of 1000 gives 74. m_soundIndex
        // advances by one per hit, so with no cue played yet a hit from 80 to 20 plays only the 75
        // percent cue, and the 50 and 25 percent cues follow on the next two hits.
        if((currentHealth <= 75 && m_soundIndex == 0) || (currentHealth <= 50 && m_soundIndex == 1) || (currentHealth <= 25 && m_soundIndex == 2))
        {
            // Shakes the classic camera when assigned, otherwise the third-person one.
            MasterAudio.PlaySound(m_currentCastleLevel.GetImpactSoundMedium());
            ++m_soundIndex;
            (m_cameraClassicShake != null ? m_cameraClassicShake : m_cameraTPSShake).ShakeCamera();
        }
        else if(currentHealth <= 0 && m_soundIndex == 3)
        {
            MasterAudio.PlaySound(m_currentCastleLevel.GetImpactSoundDestroyed());
            ++m_soundIndex;
            (m_cameraClassicShake != null ? m_cameraClassicShake : m_cameraTPSShake).ShakeCamera();
        }
        else
        {
            MasterAudio.PlaySound(m_currentCastleLevel.GetImpactSoundHit());
        }
        
        //destruction state
        if ((currentHealth <= 5) && m_currentCastleLevel.GetCurrentPhase() < 4)
        {
            // Checked from most to least severe, so one big hit jumps straight to the deepest
            // phase reached; the last phase starts at 5 percent, and a phase is never set twice or
            // lowered.
            m_currentCastleLevel.SetDestrutionPhase(4);
        }
        else if(currentHealth <= 25 && m_currentCastleLevel.GetCurrentPhase() < 3)
        {
            m_currentCastleLevel.SetDestrutionPhase(3);
        }
        else if(currentHealth <= 50 && m_currentCastleLevel.GetCurrentPhase() < 2)
        {
            m_currentCastleLevel.SetDestrutionPhase(2);
        }
        else if(currentHealth <= 75 && m_currentCastleLevel.GetCurrentPhase() < 1)
        {

            m_currentCastleLevel.SetDestrutionPhase(1);
        }
    }

    /// <summary>
    /// Destroys what Initialise left inactive, then merges meshes through the CombineBase
    /// component, which must be on this GameObject.
    /// </summary>
    private void Optimise()
    {
        //walls
        for(int i = 0; i < m_castleLevels.Length; ++i)
        {
            if(m_castleLevels[i] != m_currentCastleLevel)
                Destroy(m_castleLevels[i].gameObject);
        }

        if(!m_ballista1.gameObject.activeInHierarchy)
            Destroy(m_ballista1.gameObject);

        if(!m_ballista2.gameObject.activeInHierarchy)
            Destroy(m_ballista2.gameObject);
        
        //moat and moat base
        if (!m_moatBase.gameObject.activeInHierarchy)
        {
            Destroy(m_moatBase);
        }
        else
        {
            if (!m_moat.gameObject.activeInHierarchy)
            {
                Destroy(m_moat);
            }
            else if (!m_lavaDyke.gameObject.activeInHierarchy)
            {
                Destroy(m_lavaDyke);
            }
        }

        RENNOTIA.CombineMeshes.CombineBase combine = GetComponent<RENNOTIA.CombineMeshes.CombineBase>();
        combine.Execute();
    }
}

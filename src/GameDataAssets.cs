/*
 * Loads skill, level and weapon definitions from the Resources folders "Skills", "Levels" and
 * "Weapons" into lists, then serves lookups over them. LoadAllAssets must run before any getter;
 * until then each list is empty, so ID lookups return null and counts are zero.
 */
using System.Collections.Generic;
using UnityEngine;


public class GameDataAssets
{
	private bool m_isAllAssetsLoaded = false;

	private List<SkillDef> m_skillAssets = new List<SkillDef>();

	private List<LevelDef> m_levelAssets = new List<LevelDef>();

	private List<WeaponDef> m_weaponAssets = new List<WeaponDef>();

	public GameDataAssets()
	{
	}

	/// <summary>
	/// The flag stops a second call from appending every asset again, which would duplicate entries
	/// in the lists.
	/// </summary>
	public void LoadAllAssets()
	{
		if (!m_isAllAssetsLoaded)
		{
			LoadSkillAssets();
			LoadLevelAssets();
			LoadWeaponAssets();
		}

		m_isAllAssetsLoaded = true;
	}

	/// <summary>
	/// Linear scan: with duplicate IDs the first loaded match wins, and an unknown ID gives null.
	/// </summary>
	public SkillDef GetSkillAssetByID(string id)
	{
		for (int i=0; i < m_skillAssets.Count; i++)
		{
			if (m_skillAssets[i].ID == id)
			{
				return m_skillAssets[i];
			}
		}

		return null;
	}

	/// <summary>
	/// No bounds check, so an index outside 0 to GetSkillAssetsCount() - 1 throws from the list
	/// indexer.
	/// </summary>
	public SkillDef GetSkillAssetByIndex(int index)
	{
		return m_skillAssets[index];
	}

	public LevelDef GetLevelAsset(string levelId)
	{
		for (int a = 0; a < m_levelAssets.Count; a++)
		{
			if (m_levelAssets[a].GetID() == levelId)
			{
				return m_levelAssets[a];
			}
		}

		return null;
	}

	public WeaponDef GetWeaponAsset( string id )
	{
		for( int a=0; a<m_weaponAssets.Count; a++ )
		{
			if( m_weaponAssets[a].ID == id )
			{
				return m_weaponAssets[a];
			}
		}

		return null;
	}

	public int GetWeaponsCount()
	{
		return m_weaponAssets.Count;
	}

	/// <summary>
	/// Returns a new array, so callers cannot add to or remove from the internal list.
	/// </summary>
	public WeaponDef[] GetWeapons()
	{
		WeaponDef[] currWeaponDefs = new WeaponDef[m_weaponAssets.Count];
		m_weaponAssets.CopyTo(currWeaponDefs);

		return currWeaponDefs;
	}

	private void LoadSkillAssets()
	{
		Object[] skillDefs =  Resources.LoadAll("Skills", typeof(SkillDef));

		for (int i=0; i< skillDefs.Length; i++)
		{
			m_skillAssets.Add((SkillDef)skillDefs[i]);
		}
	}

	private void LoadLevelAssets()
	{
		Object[] levelAssets =  Resources.LoadAll("Levels", typeof(LevelDef));
		for (int i=0; i < levelAssets.Length; i++)
		{
			m_levelAssets.Add((LevelDef)levelAssets[i]);
		}
	}

	private void LoadWeaponAssets()
	{
		Object[] weaponDefs =  Resources.LoadAll("Weapons", typeof(WeaponDef));

		for (int i=0; i < weaponDefs.Length; i++)
		{
			m_weaponAssets.Add( (WeaponDef)weaponDefs[i] );
		}
	}

	public int GetSkillAssetsCount()
	{
		return m_skillAssets.Count;
	}

}

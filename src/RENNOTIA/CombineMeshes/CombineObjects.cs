/*
 * Combines the meshes found under an assigned list of objects. Empty slots are skipped, and so are
 * inactive objects when those are excluded.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.CombineMeshes
{
	public class CombineObjects : CombineBase
	{
		[SerializeField] private GameObject[] m_objectsToCombine;
		[SerializeField] private bool m_combineInactiveObjects = true;
		
		public override void Execute()
		{
			List<MeshFilter> meshesToCombine = new List<MeshFilter>();
			
			for(int i=0; i<m_objectsToCombine.Length; i++)
			{
				if(m_objectsToCombine[i] == null || (!m_combineInactiveObjects && !m_objectsToCombine[i].activeInHierarchy))
					continue;

				
				MeshFilter[] meshes = m_objectsToCombine[i].GetComponentsInChildren<MeshFilter>();
				// The containment check keeps a filter from being added twice when one listed
				// object sits under another.
				for(int j=0; j<meshes.Length; j++)
					if(!meshesToCombine.Contains(meshes[j]))
						meshesToCombine.Add(meshes[j]);
			}

			
			Combine(meshesToCombine);
		}
	}
}

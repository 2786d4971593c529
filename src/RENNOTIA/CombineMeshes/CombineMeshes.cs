/*
 * Combines an explicitly assigned set of MeshFilters. It skips empty slots and, when inactive
 * meshes are excluded, any filter whose object is inactive in the hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.CombineMeshes
{
	public class CombineMeshes : CombineBase
	{
		[SerializeField] private MeshFilter[] m_meshesToCombine;
		[SerializeField] private bool m_combineInactiveMeshes = true;
		
		public override void Execute()
		{
			List<MeshFilter> meshesToCombine = new List<MeshFilter>();

			for(int i=0; i<m_meshesToCombine.Length; i++)
			{
				if(m_meshesToCombine[i] == null || (!m_combineInactiveMeshes && !m_meshesToCombine[i].gameObject.activeInHierarchy))
					continue;
				
				meshesToCombine.Add(m_meshesToCombine[i]);
			}
			
			Combine(meshesToCombine);
		}
	}
}

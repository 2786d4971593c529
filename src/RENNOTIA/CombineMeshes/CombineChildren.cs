/*
 * Combines the enabled meshes of this object and its active descendants by gathering every
 * MeshFilter under it and passing the list to the shared combiner.
 */
using System.Collections.Generic;

namespace RENNOTIA.CombineMeshes
{
	public class CombineChildren : CombineBase
	{
		public override void Execute()
		{
			List<UnityEngine.MeshFilter> meshesToCombine = new List<UnityEngine.MeshFilter>();
			
			UnityEngine.MeshFilter[] meshes = GetComponentsInChildren<UnityEngine.MeshFilter>();
			for(int i=0; i<meshes.Length; i++)	meshesToCombine.Add(meshes[i]);
			
			Combine(meshesToCombine);
		}
	}
}

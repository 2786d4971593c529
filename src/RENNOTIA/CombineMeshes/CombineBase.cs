/*
 * Shared mesh-combining logic for components whose subclasses choose which MeshFilters to merge.
 * On start, if enabled, the virtual Execute runs; subclasses override it to build a list and pass
 * it to Combine. Combine groups the enabled meshes by material, hides their source renderers, and
 * writes one combined mesh onto this object when a single material is found or onto one new child
 * per material otherwise. It then raises the finished event, even when no mesh qualified.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.CombineMeshes
{
	public class CombineBase : MonoBehaviour
	{
		[Header("Events")]
		[SerializeField] private UnityEngine.Events.UnityEvent m_onFinished;
		
		[Header("Combine Properties")]
		[SerializeField] private bool m_generateTriangleStrips = true;
		[SerializeField] private bool m_executeOnStart = true;
		[Header("Mesh Properties")]
		[SerializeField] private bool m_castShadows = true;
		[SerializeField] private bool m_receiveShadows = true;
		[SerializeField] private bool m_isStatic = true;
		[SerializeField] private bool m_combineRigidBodies = true;


		void Start ()
		{
			// When this is off, combining happens only if something calls Execute.
			if(m_executeOnStart)
			{
				Execute();
			}
		}
		
		
		
		
		
		/* PUBLIC FUNCTIONS */
		
		public virtual void Execute()                                // interface
		{
			
		}
		
		
		
		
		/* PROTECTED FUNCTIONS */
		
		protected void Combine(List<MeshFilter> meshesToCombine)
		{
			// Brings each source mesh into this object's local space, so the merged mesh lines up
			// when rendered here or from a child with an identity local transform.
			Matrix4x4 myTransform = transform.worldToLocalMatrix;
			Hashtable materialToMesh = new Hashtable();
			
			
			
			// Go through each mesh filter
			for(int i=0; i<meshesToCombine.Count; i++)
			{
				// With rigidbody combining turned off, filters whose object carries a rigidbody
				// are skipped and keep their own renderers.
				MeshFilter filter = meshesToCombine[i];
				
				// Don't try and add the object if it has a rigidbody
				if(!m_combineRigidBodies)
					if(filter.gameObject.rigidbody != null)
						continue;
				
				Renderer curRenderer = filter.renderer;
				MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
				instance.mesh = filter.sharedMesh;
				
				
				// Combine the meshes
				if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
				{
					
					instance.transform = myTransform * filter.transform.localToWorldMatrix;
					
					Material[] materials = curRenderer.sharedMaterials;
					for (int m=0; m<materials.Length; m++)
					{
						// Material m is drawn with sub-mesh m, clamped to the last one: a mesh
						// with one sub-mesh and two materials uses sub-mesh 0 for both.
						instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
						
						ArrayList objects = (ArrayList)materialToMesh[materials[m]];
						if (objects != null)
						{
							objects.Add(instance);
						}
						else
						{
							objects = new ArrayList ();
							objects.Add(instance);
							materialToMesh.Add(materials[m], objects );
						}
					}
					
					// The source is hidden so its geometry is not drawn both on its own and inside
					// the combined mesh.
					curRenderer.enabled = false;
				}
			}
			
			
			
			// Go through each of the materials and combine them
			foreach (DictionaryEntry de in materialToMesh)
			{
				ArrayList elements = (ArrayList)de.Value;
				MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
				
				
				// If this is just one material so we can put it onto this object
				if (materialToMesh.Count == 1)
				{
					if (GetComponent(typeof(MeshFilter)) == null)
						gameObject.AddComponent(typeof(MeshFilter));
					
					if (!GetComponent("MeshRenderer"))
						gameObject.AddComponent("MeshRenderer");
					
					gameObject.isStatic = m_isStatic;
					
					MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
					filter.mesh = MeshCombineUtility.Combine(instances, m_generateTriangleStrips);
					
					renderer.material = (Material)de.Key;
					// Needed because the loop may have disabled this object's own renderer if its
					// mesh was in the list.
					renderer.enabled = true;
					renderer.castShadows = m_castShadows;
					renderer.receiveShadows = m_receiveShadows;
				}
				
				// Otherwise we need to make a new object as a child of this one
				else
				{
					// Create a child with our combined mesh
					GameObject go = new GameObject("Combined mesh");
					go.transform.parent = transform;
					go.transform.localScale = Vector3.one;
					go.transform.localRotation = Quaternion.identity;
					go.transform.localPosition = Vector3.zero;
					
					go.AddComponent(typeof(MeshFilter));
					go.AddComponent("MeshRenderer");
					
					go.renderer.material = (Material)de.Key;
					go.renderer.castShadows = m_castShadows;
					go.renderer.receiveShadows = m_receiveShadows;
					
					go.isStatic = m_isStatic;
					
					MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
					filter.mesh = MeshCombineUtility.Combine(instances, m_generateTriangleStrips);
				}
			}
			
			
			
			// Execute our OnFinished events
			if(m_onFinished != null)
				m_onFinished.Invoke();
		}
	}
}

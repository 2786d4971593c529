/*
 * On load, swaps the renderer's material for the featured one when the chosen feature is
 * supported, then disables this component.
 */
using UnityEngine;

namespace RENNOTIA.FeatureSupport
{
	public class ChangeMaterial : MonoBehaviour
	{
		[SerializeField] private MeshRenderer m_mesh;
		[SerializeField] private Material m_featuredMaterial;
		
		[SerializeField] private FeatureType m_feature;
		
		
		void Start ()
		{
		
		}

		void Awake()
		{
			if(FeatureSupport.IsFeatureSupported(m_feature))
			{
				m_mesh.material = m_featuredMaterial;
			}
			
			this.enabled = false;
		}
	}
}

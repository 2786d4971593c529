/*
 * Sets the render queue of the materials under this object once, at Start, covering generic
 * renderers, particle systems, legacy particle renderers and trail renderers. The queue is the
 * chosen base value plus 100 per layer, so objects that share a base are ordered within that band.
 */
using UnityEngine;

public class SGRenderQueue : MonoBehaviour 
{
	private enum RenderQueue
	{
		Background = 1000,
		Geometry = 2000,
		Transparent = 3000,
		Overlay = 4000,
	}

	
	/// <summary>
	/// Queue is base + layer * 100. With the 0–9 range, Transparent at layer 3 gives 3300, and the
	/// highest value, Overlay + 900 = 4900, stays inside its own band.
	/// </summary>
	[Range(0, 9)]
	[SerializeField] int m_layer = 0;
	/// <summary>
	/// When set, the shared material asset is changed, which affects every renderer that uses it.
	/// Otherwise the material property gives each renderer its own instance to edit.
	/// </summary>
	[SerializeField] bool m_useSharedMaterial = false;
	[SerializeField] RenderQueue m_renderQueue = RenderQueue.Background;
	
	private void Start()
	{
		SetForMeshRenderer();
		SetForShurikenSystems();
		SetForLegacySystems();
		SetForTrailRenderers();
	} 
	
	private void SetForMeshRenderer()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		foreach(Renderer renderer in renderers)
		{
			Material mat = null;
			
			if(m_useSharedMaterial)
			{
				mat = renderer.sharedMaterial;
			}
			else
			{
				mat = renderer.material;
			}
			
			if(mat != null)
			{
				mat.renderQueue = ((int)m_renderQueue + (m_layer * 100));
			}			
		}
	}
	
	private void SetForShurikenSystems()
	{
		ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem system in systems)
		{
			Renderer renderer = system.renderer;
			
			if(renderer != null)
			{
				Material mat = null;
				
				if(m_useSharedMaterial)
				{
					mat = renderer.sharedMaterial;
				}
				else
				{
					mat = renderer.material;
				}
				
				if(mat != null)
				{
					mat.renderQueue = ((int)m_renderQueue + (m_layer * 100));
				}
			}
		}
	}
	
	private void SetForLegacySystems()
	{
		ParticleRenderer[] renderers = GetComponentsInChildren<ParticleRenderer>();
		
		foreach(ParticleRenderer renderer in renderers)
		{
			Material mat = null;
			
			if(m_useSharedMaterial)
			{
				mat = renderer.sharedMaterial;
			}
			else
			{
				mat = renderer.material;
			}
			
			if(mat != null)
			{
				mat.renderQueue = ((int)m_renderQueue + (m_layer * 100));
			}
		}
	}

	private void SetForTrailRenderers()
	{
		TrailRenderer[] renderers = GetComponentsInChildren<TrailRenderer>();
		
		foreach(TrailRenderer renderer in renderers)
		{
			Material mat = null;
			
			if(m_useSharedMaterial)
			{
				mat = renderer.sharedMaterial;
			}
			else
			{
				mat = renderer.material;
			}
			
			if(mat != null)
			{
				mat.renderQueue = ((int)m_renderQueue + (m_layer * 100));
			}
		}
	}
}

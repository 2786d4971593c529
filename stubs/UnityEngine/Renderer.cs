// Stand-in for Unity's Renderer family (Renderer, MeshRenderer, ParticleRenderer, TrailRenderer): materials hold data, nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly ConditionalWeakTable<Renderer, HashSet<Material>> s_owned = new ConditionalWeakTable<Renderer, HashSet<Material>>();

		static HashSet<Material> NewSet() { return new HashSet<Material>(ReferenceEqualityComparer.Instance); }
		HashSet<Material> Owned { get { return s_owned.GetValue(this, r => NewSet()); } }

		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
		[SerializeField] Material[] m_materials = new Material[0];

		// Nothing is drawn here, so every renderer counts as seen by a camera.
		public bool isVisible { get { return true; } }

		public Material sharedMaterial
		{
			get { return m_materials != null && m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials == null || m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				else
				{
					m_materials = (Material[])m_materials.Clone();
				}
				m_materials[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return m_materials != null ? (Material[])m_materials.Clone() : new Material[0]; }
			set { m_materials = value != null ? (Material[])value.Clone() : new Material[0]; }
		}

		// This renderer's own copy of its first material, made on first use, as Unity does.
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				HashSet<Material> owned = Owned;
				if (m != null && owned.Contains(m))
				{
					return m;
				}
				Material copy = m != null ? new Material(m) : new Material((Shader)null);
				copy.name = (m != null ? m.name : "Default-Material") + " (Instance)";
				sharedMaterial = copy;
				owned.Add(copy);
				return copy;
			}
			set
			{
				sharedMaterial = value;
				Owned.Add(value);
			}
		}

		public Material[] materials
		{
			get
			{
				Material[] mats = sharedMaterials;
				HashSet<Material> owned = Owned;
				for (int i = 0; i < mats.Length; i++)
				{
					if (mats[i] != null && !owned.Contains(mats[i]))
					{
						Material copy = new Material(mats[i]);
						copy.name = mats[i].name + " (Instance)";
						mats[i] = copy;
						owned.Add(copy);
					}
				}
				m_materials = (Material[])mats.Clone();
				return mats;
			}
			set
			{
				sharedMaterials = value;
				if (value != null)
				{
					Owned.UnionWith(value);
				}
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	// Unity 4's legacy particle renderer.
	public class ParticleRenderer : Renderer
	{
	}

	public class TrailRenderer : Renderer
	{
	}
}

// Stand-in for Unity's Mesh, MeshFilter and CombineInstance: meshes hold their data and really merge; nothing is drawn.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector3[] m_normals = new Vector3[0];
		Vector4[] m_tangents = new Vector4[0];
		Vector2[] m_uv = new Vector2[0];
		Vector2[] m_uv2 = new Vector2[0];
		Color[] m_colors = new Color[0];
		List<int[]> m_subMeshes = new List<int[]> { new int[0] };
		Bounds m_bounds;

		public Mesh()
		{
		}

		internal Mesh(Mesh source)
		{
			name = source.name;
			m_vertices = source.vertices;
			m_normals = source.normals;
			m_tangents = source.tangents;
			m_uv = source.uv;
			m_uv2 = source.uv2;
			m_colors = source.colors;
			m_subMeshes = new List<int[]>();
			foreach (int[] sub in source.m_subMeshes)
			{
				m_subMeshes.Add((int[])sub.Clone());
			}
			m_bounds = source.m_bounds;
		}

		public Vector3[] vertices { get { return (Vector3[])m_vertices.Clone(); } set { m_vertices = Copy(value); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])m_normals.Clone(); } set { m_normals = Copy(value); } }
		public Vector4[] tangents { get { return (Vector4[])m_tangents.Clone(); } set { m_tangents = Copy(value); } }
		public Vector2[] uv { get { return (Vector2[])m_uv.Clone(); } set { m_uv = Copy(value); } }
		public Vector2[] uv2 { get { return (Vector2[])m_uv2.Clone(); } set { m_uv2 = Copy(value); } }
		public Color[] colors { get { return (Color[])m_colors.Clone(); } set { m_colors = Copy(value); } }
		public int vertexCount { get { return m_vertices.Length; } }
		public Bounds bounds { get { return m_bounds; } set { m_bounds = value; } }

		public int subMeshCount
		{
			get { return m_subMeshes.Count; }
			set
			{
				while (m_subMeshes.Count < value)
				{
					m_subMeshes.Add(new int[0]);
				}
				if (value >= 0 && m_subMeshes.Count > value)
				{
					m_subMeshes.RemoveRange(value, m_subMeshes.Count - value);
				}
			}
		}

		// All submeshes' triangles; setting them makes a single submesh.
		public int[] triangles
		{
			get
			{
				List<int> all = new List<int>();
				foreach (int[] sub in m_subMeshes)
				{
					all.AddRange(sub);
				}
				return all.ToArray();
			}
			set
			{
				// Triangle indices are not checked against the vertex count here, whereas Unity
				// rejects an index past the last vertex with an error.
				m_subMeshes = new List<int[]> { Copy(value) };
			}
		}

		public int[] GetTriangles(int submesh)
		{
			// A submesh index out of range throws from the list indexer here, while Unity logs an
			// error and returns an empty array.
			return (int[])m_subMeshes[submesh].Clone();
		}

		public void SetTriangles(int[] triangles, int submesh)
		{
			// A submesh index past the end grows the submesh list here, whereas Unity logs an
			// error and sets nothing until subMeshCount has been raised first.
			if (submesh >= subMeshCount)
			{
				subMeshCount = submesh + 1;
			}
			m_subMeshes[submesh] = Copy(triangles);
		}

		public void Clear()
		{
			m_vertices = new Vector3[0];
			m_normals = new Vector3[0];
			m_tangents = new Vector4[0];
			m_uv = new Vector2[0];
			m_uv2 = new Vector2[0];
			m_colors = new Color[0];
			m_subMeshes = new List<int[]> { new int[0] };
			m_bounds = new Bounds(Vector3.zero, Vector3.zero);
		}

		public void RecalculateBounds()
		{
			if (m_vertices.Length == 0)
			{
				m_bounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = m_vertices[0], max = m_vertices[0];
			foreach (Vector3 v in m_vertices)
			{
				min = Vector3.Min(min, v);
				max = Vector3.Max(max, v);
			}
			m_bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Each normal is the normalised sum of the face normals of the triangles using that vertex.
		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[m_vertices.Length];
			foreach (int[] sub in m_subMeshes)
			{
				for (int i = 0; i + 2 < sub.Length; i += 3)
				{
					Vector3 face = Vector3.Cross(m_vertices[sub[i + 1]] - m_vertices[sub[i]], m_vertices[sub[i + 2]] - m_vertices[sub[i]]);
					n[sub[i]] += face;
					n[sub[i + 1]] += face;
					n[sub[i + 2]] += face;
				}
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i] = n[i].normalized;
			}
			m_normals = n;
		}

		public void CombineMeshes(CombineInstance[] combine)
		{
			CombineMeshes(combine, true, true);
		}

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes)
		{
			CombineMeshes(combine, mergeSubMeshes, true);
		}

		// Vertices of each instance are moved by its matrix and appended; its submesh's triangles are offset to match.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
		{
			List<Vector3> verts = new List<Vector3>();
			List<Vector3> norms = new List<Vector3>();
			List<Vector4> tans = new List<Vector4>();
			List<Vector2> uvs = new List<Vector2>();
			List<Vector2> uvs2 = new List<Vector2>();
			List<Color> cols = new List<Color>();
			List<int[]> subs = new List<int[]>();
			List<int> merged = new List<int>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null)
				{
					continue;
				}
				Mesh m = ci.mesh;
				Matrix4x4 mat = useMatrices ? ci.transform : Matrix4x4.identity;
				Matrix4x4 normalMat = mat.inverse.transpose;
				int offset = verts.Count;
				int count = m.m_vertices.Length;
				for (int i = 0; i < count; i++)
				{
					verts.Add(mat.MultiplyPoint(m.m_vertices[i]));
					norms.Add(i < m.m_normals.Length ? normalMat.MultiplyVector(m.m_normals[i]).normalized : Vector3.zero);
					if (i < m.m_tangents.Length)
					{
						Vector4 t = m.m_tangents[i];
						Vector3 d = mat.MultiplyVector(new Vector3(t.x, t.y, t.z)).normalized;
						tans.Add(new Vector4(d.x, d.y, d.z, t.w));
					}
					else
					{
						tans.Add(new Vector4(0f, 0f, 0f, 0f));
					}
					uvs.Add(i < m.m_uv.Length ? m.m_uv[i] : Vector2.zero);
					uvs2.Add(i < m.m_uv2.Length ? m.m_uv2[i] : Vector2.zero);
					cols.Add(i < m.m_colors.Length ? m.m_colors[i] : new Color(1f, 1f, 1f, 1f));
				}
				int[] src = ci.subMeshIndex >= 0 && ci.subMeshIndex < m.m_subMeshes.Count ? m.m_subMeshes[ci.subMeshIndex] : new int[0];
				int[] tris = new int[src.Length];
				for (int i = 0; i < src.Length; i++)
				{
					tris[i] = src[i] + offset;
				}
				if (mergeSubMeshes)
				{
					merged.AddRange(tris);
				}
				else
				{
					subs.Add(tris);
				}
			}
			m_vertices = verts.ToArray();
			m_normals = norms.ToArray();
			m_tangents = tans.ToArray();
			m_uv = uvs.ToArray();
			m_uv2 = uvs2.ToArray();
			m_colors = cols.ToArray();
			if (mergeSubMeshes)
			{
				subs.Add(merged.ToArray());
			}
			if (subs.Count == 0)
			{
				subs.Add(new int[0]);
			}
			m_subMeshes = subs;
			RecalculateBounds();
		}

		static T[] Copy<T>(T[] a)
		{
			return a == null ? new T[0] : (T[])a.Clone();
		}
	}

	public class MeshFilter : Component
	{
		static readonly ConditionalWeakTable<MeshFilter, Mesh> s_owned = new ConditionalWeakTable<MeshFilter, Mesh>();

		[SerializeField] Mesh m_mesh;

		public Mesh sharedMesh
		{
			get { return m_mesh; }
			set { m_mesh = value; }
		}

		// This filter's own copy of its mesh, made on first use; a mesh set here is its own.
		public Mesh mesh
		{
			get
			{
				Mesh owned;
				if (m_mesh != null && s_owned.TryGetValue(this, out owned) && ReferenceEquals(owned, m_mesh))
				{
					return m_mesh;
				}
				Mesh copy = m_mesh != null ? new Mesh(m_mesh) : new Mesh();
				if (m_mesh != null)
				{
					copy.name = m_mesh.name + " Instance";
				}
				mesh = copy;
				return copy;
			}
			set
			{
				m_mesh = value;
				s_owned.AddOrUpdate(this, value);
			}
		}
	}
}

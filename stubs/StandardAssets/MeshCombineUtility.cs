// Stand-in for Unity Standard Assets' MeshCombineUtility: merges mesh instances (each moved by its matrix) into one mesh.
using System.Collections.Generic;
using UnityEngine;

public class MeshCombineUtility
{
	public struct MeshInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>Each instance adds all its vertices (with normals and uvs) and the triangles of its submesh. Strips are not made: the result is always a triangle list.</summary>
	public static Mesh Combine(MeshInstance[] combines, bool generateStrips)
	{
		List<Vector3> vertices = new List<Vector3>();
		List<Vector3> normals = new List<Vector3>();
		List<Vector2> uvs = new List<Vector2>();
		List<int> triangles = new List<int>();

		foreach (MeshInstance combine in combines)
		{
			if (combine.mesh == null)
			{
				continue;
			}
			Vector3[] meshVertices = combine.mesh.vertices;
			Vector3[] meshNormals = combine.mesh.normals;
			Vector2[] meshUvs = combine.mesh.uv;
			Matrix4x4 normalMatrix = combine.transform.inverse.transpose;
			int offset = vertices.Count;

			for (int i = 0; i < meshVertices.Length; i++)
			{
				vertices.Add(combine.transform.MultiplyPoint(meshVertices[i]));
				normals.Add(meshNormals != null && i < meshNormals.Length ? normalMatrix.MultiplyVector(meshNormals[i]).normalized : Vector3.zero);
				uvs.Add(meshUvs != null && i < meshUvs.Length ? meshUvs[i] : Vector2.zero);
			}

			if (combine.subMeshIndex >= 0 && combine.subMeshIndex < combine.mesh.subMeshCount)
			{
				foreach (int index in combine.mesh.GetTriangles(combine.subMeshIndex))
				{
					triangles.Add(index + offset);
				}
			}
		}

		Mesh result = new Mesh();
		result.name = "Combined Mesh";
		result.vertices = vertices.ToArray();
		result.normals = normals.ToArray();
		result.uv = uvs.ToArray();
		result.triangles = triangles.ToArray();
		return result;
	}
}

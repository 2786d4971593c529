/*
 * Bakes the meshes under this object into one mesh on its own MeshFilter at startup and hides the
 * renderers it took them from.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombine : MonoBehaviour
{
    void Start()
    {
        foreach (Transform child in transform)
        {
            // Shifting the children by the parent's position before moving the parent to the
            // origin leaves the children of an unrotated parent where they were in the world.
            child.position    += transform.position;
        }

        transform.position     = Vector3.zero;
        transform.rotation     = Quaternion.identity;
        MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
        // GetComponentsInChildren also returns this object's own MeshFilter, hence one slot fewer
        // than filters found.
        CombineInstance[] combineInstances = new CombineInstance[meshFilters.Length - 1];
        var index              = 0;

        for (int i = 0; i < meshFilters.Length; i++)
        {
            if (meshFilters[i].sharedMesh == null)
            {
                continue;
            }

            combineInstances[index].mesh      = meshFilters[i].sharedMesh;
            combineInstances[index++].transform = meshFilters[i].transform.localToWorldMatrix;
            meshFilters[i].renderer.enabled = false;
        }

        MeshFilter meshFilter  = GetComponent<MeshFilter>();
        meshFilter.mesh        = new Mesh();
        meshFilter.mesh.CombineMeshes(combineInstances);
        // The whole combined mesh is drawn with one material, taken from the second filter found.
        renderer.material      = meshFilters[1].renderer.sharedMaterial;
   }
}

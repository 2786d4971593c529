/*
 * Merges every enabled mesh under this object, including its own, into one mesh per material when
 * the component starts. Source meshes are grouped in a material-keyed table, their renderers are
 * disabled, and each group is built by MeshCombineUtility.Combine. With a single material the
 * result goes on this object; with several, each material gets its own child object. If nothing
 * qualifies, the table stays empty and nothing is created.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour
{
    public bool generateTriangleStrips = true;
    public bool castShadows = true;
    public bool receiveShadows = true;
    public bool isStatic = true;

    private void Start()
    {
        Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
        // Inverse of this object's world transform; multiplying each source's local-to-world
        // matrix by it puts that mesh in this object's local space, so the combined mesh lines up
        // when drawn here.
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        Hashtable materialToMesh = new Hashtable();

        for (int i = 0; i < filters.Length; i++)
        {
            MeshFilter filter = (MeshFilter)filters[i];
            Renderer curRenderer = filters[i].renderer;
            MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
            instance.mesh = filter.sharedMesh;
            // Filters with no renderer, a disabled renderer or no mesh are skipped, and their
            // renderers are left as they are.
            if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
            {
                instance.transform = myTransform * filter.transform.localToWorldMatrix;

                Material[] materials = curRenderer.sharedMaterials;
                for (int m = 0; m < materials.Length; m++)
                {
                    // Pairs material m with sub-mesh m, clamped to the last sub-mesh: three
                    // materials on a mesh with two sub-meshes gives indices 0, 1, 1.
                    instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);

                    // A material not yet in the table returns null, which starts a new list for
                    // it.
                    ArrayList objects = (ArrayList)materialToMesh[materials[m]];
                    if (objects != null)
                    {
                        objects.Add(instance);
                    }
                    else
                    {
                        objects = new ArrayList();
                        objects.Add(instance);
                        materialToMesh.Add(materials[m], objects);
                    }
                }

                // Hidden because its geometry is now part of a combined mesh.
                curRenderer.enabled = false;
            }
        }
        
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

                gameObject.isStatic = isStatic;

                MeshFilter filter = (MeshFilter)GetComponent(typeof(MeshFilter));
                filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
                renderer.material = (Material)de.Key;
                // Re-enabled because the loop may have disabled this object's own renderer if it
                // held one of the source meshes.
                renderer.enabled = true;
                renderer.castShadows = castShadows;
                renderer.receiveShadows = receiveShadows;
            }
            // Otherwise we need to make a new object as a child of this one
            else
            {
                // Create a child with our combined mesh
                GameObject go = new GameObject("Combined mesh");
                go.transform.parent = transform;
                // An identity local transform keeps the child's space equal to this object's,
                // which is the space the instances were transformed into.
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localPosition = Vector3.zero;

                go.AddComponent(typeof(MeshFilter));
                go.AddComponent("MeshRenderer");
                go.renderer.material = (Material)de.Key;

                go.renderer.castShadows = castShadows;
                go.renderer.receiveShadows = receiveShadows;

                go.isStatic = isStatic;
                MeshFilter filter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
                filter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
            }
        }
    }
}

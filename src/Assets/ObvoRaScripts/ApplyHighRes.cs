/*
 * Swaps an object's children to higher-detail meshes. The Start coroutine walks the direct
 * children of lodReference and, for each same-named child of this object, copies over the mesh and
 * materials, one child per frame. Afterwards the reference object and this component are
 * destroyed.
 */
using I2.Loc;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ApplyHighRes : MonoBehaviour
{
    [HideInInspector]
    public bool abort;
    
    public Transform lodReference;

    private IEnumerator Start()
    {
        foreach (Transform t in lodReference)
        {
            // Setting abort ends the walk early, but the reference and this component are still
            // destroyed.
            if (abort)
            {
                break;
            }
            var child = this.transform.FindChild(t.name);
            if (child != null)
            {
                LODUpgrade(child, t);
            }
            yield return null;
        }
        Destroy(lodReference.gameObject);
        Destroy(this);
    }

    void LODUpgrade(Transform original, Transform copyFrom)
    {
        MeshFilter originalMeshFilter = original.GetComponent<MeshFilter>();
        MeshFilter meshFilterToCopy = copyFrom.GetComponent<MeshFilter>();
        originalMeshFilter.mesh = meshFilterToCopy.mesh;
        originalMeshFilter.mesh.RecalculateNormals();
        Renderer originalRenderer = original.GetComponent<Renderer>();
        Renderer rendererToCopy = copyFrom.GetComponent<Renderer>();
        originalRenderer.materials = rendererToCopy.materials;
        original.SendMessage("SetToHighRes", SendMessageOptions.DontRequireReceiver);
    }
}

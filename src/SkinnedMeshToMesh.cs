using System.Collections;
using UnityEngine;
using UnityEngine.VFX;



/// <summary>
/// Script to give a skinned mesh to a VFX graph.
/// </summary>
public class SkinnedMeshToMesh : MonoBehaviour

{



    /// <summary>
    /// Skinned mesh to take the vertices from.
    /// </summary>
    public SkinnedMeshRenderer skinnedMesh;

    /// <summary>
    /// Visual Effect to give the mesh to.
    /// </summary>
    public VisualEffect VFXGraph;

    /// <summary>
    /// How often to give the mesh to the VFX graph in seconds.
    /// </summary>
    public float refreshRate;



    void Start()

    {

        StartCoroutine(UpdateVFXGraph());

    }



    /// <summary>
    /// Updates the VFX graph with vertices from the skinned mesh.
    /// </summary>
    private IEnumerator UpdateVFXGraph()

    {

        while (gameObject.activeSelf)

        {

            Mesh mesh = new Mesh();

            // Bakes the current animated pose into a fresh mesh each refresh.
            skinnedMesh.BakeMesh(mesh);

            Vector3[] vertices = mesh.vertices;

            Destroy(mesh);

            Mesh vertexMesh = new Mesh();

            // Only vertex positions are copied, so the graph receives a point set without
            // triangles.
            vertexMesh.vertices = vertices;

            VFXGraph.SetMesh("Mesh", vertexMesh);

            // Refreshes every refreshRate seconds; the loop stops once the object is deactivated.
            yield return new WaitForSeconds(refreshRate);

            // Released before the next refresh hands the graph a new mesh.
            Destroy(vertexMesh);

        }



    }



}

using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour
{
    private Mesh mesh;
    private Vector3[] vertices;
    private Vector3[] rvertices;

	void Awake()
    {
        //Copy the original references
        this.mesh = Instantiate(this.GetComponent<ParticleSystemRenderer>().mesh);
        this.GetComponent<ParticleSystemRenderer>().mesh = this.mesh;
        this.vertices = new Vector3[this.mesh.vertices.Length];
        // Original positions are kept so each frame starts from them and rotations never
        // accumulate.
        for (int i = 0; i < this.vertices.Length; i++) this.vertices[i] = this.mesh.vertices[i];

        //Create the inverted array just once
        rvertices = new Vector3[vertices.Length];
    }

    void OnWillRenderObject()
    {
		// Camera.current is only set while a camera is rendering.
		if ((mesh == null) || (Camera.current == null)) return;

        //Calculate the inverted quaternion by rotating towards the camera and multiplying by the object rotation
        Quaternion lookRot = Quaternion.LookRotation(Camera.current.transform.forward, Camera.current.transform.up);
        // Undoing the object's rotation leaves the mesh facing the camera in world space.
        Quaternion rlookRot = Quaternion.Inverse(transform.rotation);

        //Transform all the positions
        for (int i = 0; i < rvertices.Length; i++)
        {
            rvertices[i] = lookRot * vertices[i];
            rvertices[i] = rlookRot * rvertices[i];
        }

        //Set the mesh positions
        mesh.vertices = rvertices;
    }
}

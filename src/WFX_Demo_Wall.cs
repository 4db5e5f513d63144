/*
 * A click on this collider spawns a demo particle at the ray's hit point, with its forward axis
 * turned along the surface normal.
 */
using UnityEngine;

public class WFX_Demo_Wall : MonoBehaviour {
	public WFX_Demo demo;

	void OnMouseDown () {
		RaycastHit hit;
		if (GetComponent<Collider>().Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit, 9999)) {
			GameObject particle = demo.spawnParticle ();
			particle.transform.position = hit.point;
			particle.transform.rotation = Quaternion.FromToRotation (Vector3.forward, hit.normal);
		}
	}
}

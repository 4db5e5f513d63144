using UnityEngine;

/// <summary>
/// Counts down by frame time and destroys the object once delay goes below zero.
/// </summary>
public class WFX_Demo_DeleteAfterDelay : MonoBehaviour {
	public float delay = 1.0f;

	// Update is called once per frame
	void Update () {
		delay -= Time.deltaTime;
		if (delay < 0) {
			Destroy (gameObject);
		}
	}
}

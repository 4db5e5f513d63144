/*
 * Toggles the attached Light, counting down time each frame. With time 0.05 and steady 0.02-second
 * frames, the state flips every third frame. The timer is reset to time, and any overshoot is
 * dropped.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour {

	//Variables
	public float time = 0.05F;

	private float timer;

	void Start()
	{
		timer = time;
		StartCoroutine("Flicker");
	}

	IEnumerator Flicker()
	{
		while(true)
		{
			this.GetComponent<Light>().enabled = !this.GetComponent<Light>().enabled;
			
			while(true)
			{
				timer -= Time.deltaTime;
				yield return null;
				if (timer <= 0)
				{
					timer = time;
					break;
				}
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// Spawns the effect that WFX_Demo_Wall places where the wall is clicked.
/// </summary>
public class WFX_Demo : MonoBehaviour
{
	public GameObject ParticleExample;

	public GameObject spawnParticle()
	{
		return Instantiate(ParticleExample);
	}
}

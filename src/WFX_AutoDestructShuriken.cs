/*
 * Checks the particle system every half second. IsAlive(true) also counts child systems. Once none
 * are alive, it deactivates or destroys the object, depending on OnlyDeactivate.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

    /// <summary>
    /// The check restarts on each enable, so a deactivated, reused object resumes checking.
    /// </summary>
    void OnEnable()
    {
        StartCoroutine("CheckIfAlive");
    }

    IEnumerator CheckIfAlive ()
    {
        while(true)
        {
            yield return new WaitForSeconds(0.5f);
            if (!this.GetComponent<ParticleSystem>().IsAlive(true))
            {
				if (OnlyDeactivate)
					this.gameObject.SetActive(false);
				else
					GameObject.Destroy(this.gameObject);
                break;
            }
        }
    }

}

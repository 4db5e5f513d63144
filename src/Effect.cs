/*
 * When the first child's particle system stops, passes false to UIUtility.Setactive and unparents
 * the object.
 */
using UnityEngine;


public class Effect : MonoBehaviour
{
    private void Update()
    {
        if(transform.GetChild(0).GetComponent<ParticleSystem>().isStopped)
        {
            UIUtility.Setactive(transform.gameObject, false);
            transform.SetParent(null);
        }
    }
}

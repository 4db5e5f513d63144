/*
 * Returns this burst effect to the shared pool. Each frame it checks whether the ParticleSystem,
 * fetched in Start, has stopped.
 */
using Spine.Unity;
using Spine;
using UnityEngine;


public class Brust : MonoBehaviour
{
    private ParticleSystem ParticleSystem;

    void Start()
    {
        ParticleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (ParticleSystem.isStopped)
        {
            SingBase<PoolMgr>.Instance.PutPoolObj(PoolType.brust, gameObject, "");
        }
    }

   
}

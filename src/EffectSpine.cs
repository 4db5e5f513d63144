/*
 * Destroys this object shortly after the child skeleton's clip named "animation" would finish one
 * play, timing from Awake.
 */
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class EffectSpine : MonoBehaviour
{
    private void Awake()
    {
        var skeleton = GetComponentInChildren<SkeletonAnimation>().skeletonDataAsset;
        var skeletonDatas = skeleton.GetAnimationStateData().SkeletonData;
        var animation = skeletonDatas.FindAnimation("animation");


        float dur = animation.Duration;
        Debug.LogError(dur);

        StartCoroutine(DesME(dur));
    }

    private IEnumerator DesME(float timeS)
    {
        // Waits 0.02 s past the clip length, so a 1.5 s clip removes the object at 1.52 s.
        yield return new WaitForSeconds(timeS + 0.02f);
        Destroy(transform.gameObject);
    }
}

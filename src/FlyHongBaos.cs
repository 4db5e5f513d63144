/*
 * Flies every child image to tPos each time the object is enabled, then hides the object. The
 * images are cached on first enable, started one per frame, and reset on arrival so the next
 * enable replays from the same layout.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FlyHongBaos : MonoBehaviour {

    Image[] hongbaos;
    public Transform tPos;
    void OnEnable()
    {
        if (hongbaos==null)
        {
            hongbaos=GetComponentsInChildren<Image>();
        }
        StartCoroutine(ToFly());
    }

    IEnumerator ToFly()
    {
        
        yield return new WaitForSeconds(0.8f);
        foreach (var hongbao in hongbaos)
        {
            hongbao.color=Color.white;
            var pos = hongbao.rectTransform.localPosition;
            Sequence seq = DOTween.Sequence();
            float dur = Random.Range(0.68f, 0.99f);
            // On arrival the image is hidden and put back at its saved local position, ready for
            // the next run.
            seq.Append(hongbao.transform.DOMove(tPos.position, dur)).OnComplete(() => {
                hongbao.color=Color.clear;
                hongbao.rectTransform.localPosition=pos;
            });
            yield return null;
        }
        // The last tween starts at the end of the loop and lasts at most 0.99 seconds, so a 1.21
        // second wait lets every flight finish before deactivation.
        yield return new WaitForSeconds(1.21f);
        this.gameObject.SetActive(false);
    }
}

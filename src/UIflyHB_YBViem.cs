/*
 * Fly effect. Show stores the type in a static field. OnShow plays a sound and clones the hbs
 * group, the ybs group or both, then sends each clone's images toward the matching icon on
 * UIZumaMainView before destroying the clone.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using Zuma;

public class UIflyHB_YBViem : UIInstance
{
    //flyType 1飞红包，2飞元宝，3红包元宝都飞
    private static int flyType = 3;

    public static UIflyHB_YBViem _ins = null;
    private UIflyHB_YBViemBind _bind;

    public static void Show(int type)
    {
      
        UIMgr.Show<UIflyHB_YBViem>(obj =>
        {
            flyType = type;
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIflyHB_YBViemBind>();
    }

    protected override void OnShow()
    {
        base.OnShow();
        AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.cunqian);
        // Type 3 spawns both groups, 2 spawns only ybs and 1 spawns only hbs. Any other value
        // spawns nothing.
        if (flyType == 3)
        {
            GameObject hbImage = Instantiate(_bind.hbs, transform);
            hbImage.SetActive(true);
            StartCoroutine(ToFly(hbImage, UIZumaMainView.Instance._bind.tx_hbIcon));
            GameObject ybImage = Instantiate(_bind.ybs, transform);
            ybImage.SetActive(true);
            StartCoroutine(ToFly(ybImage, UIZumaMainView.Instance._bind.tx_ybIcon));
        }
        else if (flyType == 2)
        {
            GameObject ybImage = Instantiate(_bind.ybs, transform);
            ybImage.SetActive(true);
            StartCoroutine(ToFly(ybImage, UIZumaMainView.Instance._bind.tx_ybIcon));
        }
        else if (flyType == 1)
        {
            GameObject hbImage = Instantiate(_bind.hbs, transform);
            hbImage.SetActive(true);
            StartCoroutine(ToFly(hbImage, UIZumaMainView.Instance._bind.tx_hbIcon));
        }
    }


    IEnumerator ToFly(GameObject gob, RectTransform transform)
    {
        yield return new WaitForSeconds(0.2f);
        List<Image> myImagesChild = gob.GetComponentsInChildren<Image>().ToList();
        // Shuffling makes the images launch in a random order, each 0.04 s after the previous one.
        StatesGame.SortRandom(myImagesChild);
        foreach (Image hongbao in myImagesChild)
        {
            hongbao.color = Color.white;
            var defaultPos = hongbao.rectTransform.localPosition;
            var seq = DOTween.Sequence();
            float ji = UnityEngine.Random.Range(0.68f, 0.99f);
            seq.Append(hongbao.transform.DOMove(transform.position, ji));
            // After arriving, each image is hidden and returned to its starting local position.
            seq.OnComplete(() =>
            {
                hongbao.color = Color.clear;
                hongbao.rectTransform.localPosition = defaultPos;
            });
            yield return new WaitForSeconds(0.04f);
        }
        // Each tween lasts at most 0.99 s, and the last one starts 0.04 s before the loop ends, so
        // it finishes within 0.95 s after the loop. That is before this 1.21 s wait expires and
        // the clone is destroyed.
        yield return new WaitForSeconds(1.21f);
        Destroy(gob);
    }

}

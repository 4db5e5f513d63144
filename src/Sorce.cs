/*
 * Shows a floating "+score" label that rises by offset over time seconds while fading out, then
 * returns its object to the pool.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Sorce : MonoBehaviour
{
    public void ShowText(Vector3 pos,string sorce,int offset=130,float time=0.5f)
    {
        // Alpha is reset to 1 because the fade leaves a pooled label fully transparent.
        GetComponent<Text>().color = new Color(1,1,1,1);
        GetComponent<Text>().text = string.Format("+{0}",sorce);
        var seq = DOTween.Sequence();
        seq.Append(transform.DOLocalMoveY(pos.y + offset,time)).SetEase(Ease.Flash);
        seq.Join(GetComponent<Text>().DOFade(0,time));
        
        seq.onComplete = () =>
        {
            SingBase<PoolMgr>.Instance.PutPoolObj(PoolType.sorce, this.gameObject);
        };
    }
}

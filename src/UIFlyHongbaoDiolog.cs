/*
 * Shows a clickable button that crosses the screen while bobbing up and down. OnShow kills any
 * tweens left from an earlier showing and places the button at startRct. It then starts an endless
 * vertical ping-pong in fly2 and a 35-second horizontal move in fly1 toward endRct, which closes
 * the dialog on arrival. A click dispatches 点开红包 with 飞行红包 and destroys the object.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIFlyHongbaoDiolog : UIInstance,IMsgSender
{
    public static UIFlyHongbaoDiolog _ins;
    private UIFlyHongbaoDiologBind _bind;
    private Tween fly1;
    private Tween fly2;

    public static void Show()
    {
        UIMgr.Show<UIFlyHongbaoDiolog>(obj => { });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIFlyHongbaoDiologBind>();
        _bind.myFlyBtn.onClick.AddListener(OnmyFlyBtn);
    }

    private void OnmyFlyBtn()
    {
        Debug.Log("按到了红包!");
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum.飞行红包);
        ToDestroy();
    }

    protected override void OnShow()
    {
        base.OnShow();
        //动画部分
        fly1?.Kill();
        fly2?.Kill();

        //移出屏幕动画
        _bind.myFlyBtn.transform.position = _bind.startRct.transform.position;
        // The button first moves to local Y 100 over 2 seconds, then MyPingPong(100, -100) sends
        // it to -100, and so on for as long as fly2 is not killed.
        MyPingPong(-100, 100);
        //飞行动画
        fly1 = _bind.myFlyBtn.transform.DOMoveX(_bind.endRct.position.x, 35).OnComplete(() =>
        {
            OnClose();
        });
    }

    #region 动画

    public override void OnClose()
    {
        base.OnClose();
        // fly2 schedules a new tween from its own OnComplete, so it keeps running until it is
        // killed here.
        fly2?.Kill();
    }

    private void MyPingPong(float from, float to)
    {
        fly2 = _bind.myFlyBtn.transform.DOLocalMoveY(to, 2)
            .OnComplete(() => { MyPingPong(to, from); });
    }

    #endregion

    private void ToDestroy()
    {
        fly2?.Kill();
        Destroy(gameObject);
    }
}

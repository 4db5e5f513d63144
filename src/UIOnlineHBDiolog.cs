/*
 * Offers two claims through two buttons: getBtn dispatches 点开红包 with 在线红包_10倍, and norBtn
 * dispatches it with 在线红包_普通. On show the dialog dispatches 切换页面, plays a sound and starts a
 * one-shot Spine animation that then loops idle. Both buttons go through ToDestroy first, which
 * calls OnlineHBRestart on the main view and adds 1 to the 领取签到在线红包2次 quest.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class UIOnlineHBDiolog : UIInstance,IMsgSender,IMsgReceiver
{
    public static UIOnlineHBDiolog _ins;
    private UIOnlineHBDiologBind _bind;
    private static IMsgSender msgSender;

    public static void Show()
    {
        UIMgr.Show<UIOnlineHBDiolog>(obj => { });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIOnlineHBDiologBind>();
        _bind.getBtn.onClick.AddListener(Get10Btn);
        _bind.norBtn.onClick.AddListener(GetBtn);
    }

    private void GetBtn()
    {
        // Because ToDestroy runs first, the restart call and the quest increment happen before the
        // claim message is dispatched.
        ToDestroy();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum.在线红包_普通);
    }

    private void Get10Btn()
    {
        ToDestroy();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum.在线红包_10倍);
    }

    protected override void OnShow()
    {
        base.OnShow();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
        Zuma.AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName._2048);

        _bind.mySpine.gameObject.SetActive(true);
        _bind.mySpine.AnimationState.SetAnimation(0, "animation", false);
        _bind.mySpine.AnimationState.Complete += CompleteSpine1;
    }

    /// <summary>
    /// Replaces the finished opening animation on track 0 with a looping idle.
    /// </summary>
    void CompleteSpine1(Spine.TrackEntry x)
    {
        _bind.mySpine.AnimationState.SetAnimation(0, "idle", true);
    }


    private void ToDestroy()
    {
        Destroy(gameObject);
        Zuma.UIZumaMainView.Instance.OnlineHBRestart();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.任务完成度加1,Quest_enum.领取签到在线红包2次,1);
    }
}

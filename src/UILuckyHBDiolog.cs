/*
 * Opens a dialog that plays a sound and a one-shot Spine animation, then switches to a looping
 * idle. The close button appears after a fixed 1.7 seconds. Get destroys the dialog and dispatches
 * 点开红包 with 幸运红包, while close only destroys it.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UILuckyHBDiolog : UIInstance,IMsgSender
{
    public static UILuckyHBDiolog _ins;
    private UILuckyHBDiologBind _bind;
    private static IMsgSender msgSender;
    public static void Show()
    {
        UIMgr.Show<UILuckyHBDiolog>(obj => { });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UILuckyHBDiologBind>();
        _bind.closeBtn.onClick.AddListener(ToDestroy);
        _bind.getBtn.onClick.AddListener(GetBtn);
    }

    private void GetBtn()
    {
        // Unity defers Destroy until the end of the frame, so the dispatch below still runs with
        // this dialog as its sender.
        ToDestroy();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum.幸运红包);
    }
    
    protected override void OnShow()
    {
        base.OnShow();
        Zuma.AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.hongbao);
        _bind.mySpine.gameObject.SetActive(true);
        _bind.mySpine.AnimationState.SetAnimation(0, "animation", false);
        // When the one-shot track finishes, CompleteSpine1 replaces track 0 with the looping idle
        // animation.
        _bind.mySpine.AnimationState.Complete += CompleteSpine1;
        StartCoroutine(ToIdle());
    }
    void CompleteSpine1(Spine.TrackEntry x)
    {
        _bind.mySpine.AnimationState.SetAnimation(0, "idle", true);
    }

    private IEnumerator ToIdle()
    {
        // The close button's delay is counted from OnShow and does not depend on when the Spine
        // animation ends.
        yield return new WaitForSeconds(1.7f);
        _bind.closeBtn.gameObject.SetActive(true);
    }

    

    private void ToDestroy()
    {
        Destroy(gameObject);
    }
}

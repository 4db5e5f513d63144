/*
 * Opens a dialog that plays a sound and a one-shot Spine animation, then switches it to a looping
 * track. The close button appears after 1.7 seconds. Get destroys the dialog, hides the supperHB
 * object on the main view and dispatches 点开红包 with _2048红包. Close only destroys the dialog.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UISuperHBDiolog : UIInstance,IMsgSender
{
    public static UISuperHBDiolog _ins;
    private UISuperHBDiologBind _bind;
    private static IMsgSender msgSender;
    public static void Show()
    {
        UIMgr.Show<UISuperHBDiolog>(obj => { });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UISuperHBDiologBind>();
        _bind.closeBtn.onClick.AddListener(ToDestroy);
        _bind.getBtn.onClick.AddListener(GetBtn);
    }

    private void GetBtn()
    {
        ToDestroy();
        // Hiding supperHB stops the main view from showing its entry once the claim is made.
        Zuma.UIZumaMainView.Instance._bind.supperHB.gameObject.SetActive(false);
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum._2048红包);
    }

    protected override void OnShow()
    {
        base.OnShow();
        Zuma.AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.hongbao);
        _bind.mySpine.gameObject.SetActive(true);
        _bind.mySpine.AnimationState.SetAnimation(0, "animation", false);
        _bind.mySpine.AnimationState.Complete += CompleteSpine1;
        StartCoroutine(ToIdle());
    }
    void CompleteSpine1(Spine.TrackEntry x)
    {
        _bind.mySpine.AnimationState.SetAnimation(0, "dile", true);
    }

    /// <summary>
    /// The coroutine belongs to this object, so destroying the dialog before 1.7 seconds stops it
    /// before the close button appears.
    /// </summary>
    private IEnumerator ToIdle()
    {
        yield return new WaitForSeconds(1.7f);
        _bind.closeBtn.gameObject.SetActive(true);
    }

    


    private void ToDestroy()
    {
        Destroy(gameObject);
    }
}

/*
 * Opens a dialog that, on show, posts a j<int,int> built from StatesGame.id and 2 to 埋点数据接口 with
 * no callbacks, plays a sound and starts a one-shot Spine animation. When the animation ends, a
 * looping track takes over and a finger hint starts pulsing. Get destroys the dialog, calls the
 * static Java method gamePayReport with true on UnityPlayerActivity, and dispatches 点开红包 with
 * 新手红包.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIXsHBDiolog : UIInstance,IMsgSender
{
    public static UIXsHBDiolog _ins;
    private UIXsHBDiologBind _bind;
    private static IMsgSender msgSender;

    public static void Show()
    {
        UIMgr.Show<UIXsHBDiolog>(obj => { });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIXsHBDiologBind>();
        _bind.getBtn.onClick.AddListener(GetBtn);
    }

    private void GetBtn()
    {
        ToDestroy();
        
        AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayerActivity");
        up.CallStatic("gamePayReport",true);
        
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.点开红包, HB_enum.新手红包);
    }
    
    protected override void OnShow()
    {
        base.OnShow();
        j<int, int> postData = new j<int, int>(StatesGame.id, 2);
        // Both callbacks are null, so the post's result and any failure are ignored here.
        SingBase<NetMgr>.Instance.GameToPost<j<int, int>>(postData, JieKouEnum.埋点数据接口, null, null);
        
        Zuma.AudiosZumaMgr.Instance().PlaySound(Zuma.SoundName.hongbao);
        _bind.mySpine.gameObject.SetActive(true);
        _bind.mySpine.AnimationState.SetAnimation(0, "animation", false);
        _bind.mySpine.AnimationState.Complete += CompleteSpine1;
    }

    void CompleteSpine1(Spine.TrackEntry x)
    {
        // Only the first animation's end starts the loop; the loop's own ends must not restart it.
        _bind.mySpine.AnimationState.Complete -= CompleteSpine1;
        _bind.mySpine.AnimationState.SetAnimation(0, "dile", true);

        // The finger pulse starts only after the opening animation ends, not when the dialog
        // opens.
        FingerClickAni();
    }

    /// <summary>
    /// Holds the latest pulse sequence; each cycle replaces it with a new one.
    /// </summary>
    Sequence sequence;

    void FingerClickAni()
    {
        _bind.finger.SetActive(true);

        // One cycle shrinks the finger to 0.8 over 0 to 0.3 seconds and grows it back to 1 over
        // 0.3 to 0.6 seconds. onComplete then builds a fresh sequence, so the pulse repeats every
        // 0.6 seconds.
        sequence = DOTween.Sequence();
        sequence.Append(
            _bind.finger.transform.DOScale(Vector3.one * 0.8f, 0.3f)
        );
        sequence.Insert(0.3f,
            _bind.finger.transform.DOScale(Vector3.one, 0.3f));
        sequence.onComplete = () =>
        {
            FingerClickAni();
        };
    }

    private void ToDestroy()
    {
        Destroy(gameObject);
    }
}

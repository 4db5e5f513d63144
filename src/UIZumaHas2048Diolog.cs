/*
 * Shows a short overlay with no buttons. When shown, it subscribes to its Spine animation's
 * Complete event and destroys its game object the first time any track completes. Its lifetime
 * therefore follows whatever the skeleton is playing when it is shown.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIZumaHas2048Diolog : UIInstance
{
    public static UIZumaHas2048Diolog _ins;
    private UIZumaHas2048DiologBind _bind;

    public static void Show()
    {
        UIMgr.Show<UIZumaHas2048Diolog>(obj =>
        {
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIZumaHas2048DiologBind>();
    }

    protected override void OnShow()
    {
        base.OnShow();
        _bind.mySpine.AnimationState.Complete += SpineComplete;
    }

    private void SpineComplete(Spine.TrackEntry trackEntry)
    {
        Destroy(this.gameObject);
    }

    public override void OnClose()
    {
        base.OnClose();
    }
}

/*
 * Shows a message popup. Show stores the text and an optional callback in statics from inside
 * UIMgr's callback. OnShow copies the text into the label and shakes the frame. OK closes the
 * popup, which dispatches 关闭原生信息流 and then runs the stored callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class UITipDiolog : UIInstance,IMsgSender
{
    private static System.Action CallBack { get; set; }
    public static UITipDiolog _ins = null;
    private UITipDiologBind _bind;
    /// <summary>
    /// Used as the label text until a Show call replaces it.
    /// </summary>
    private static string morenshow = "内容加载中";
    public static void Show(string str, Action callBack = null)
    {
        UIMgr.Show<UITipDiolog>(obj =>
        {
            // Each Show overwrites both statics, and callBack defaults to null, so a popup with no
            // callback clears any earlier one.
            morenshow = str;
            CallBack = callBack;
        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UITipDiologBind>();
        _bind.okBtn.onClick.AddListener(OnOkBtn);
    }

    private void OnOkBtn()
    {
        OnClose();
    }
    
    protected override void OnShow()
    {
        base.OnShow();
        _bind.myText.text = morenshow;
        _bind.frame.DOShakeScale(0.6f, 0.3f, 7);
    }

    public override void OnClose()
    {
        base.OnClose();
        
        CMsgDispatcher.DispatchMessage(this,ECustomMessageType.关闭原生信息流);  
        
        // CallBack is not reset after it runs, so it fires again on any later close until a Show
        // replaces it.
        CallBack?.Invoke();
    }
}

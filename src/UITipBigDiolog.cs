/*
 * Large tip dialog. Show stores the text and callback in static fields. OnShow writes the text
 * with each literal backslash-n turned into a line break. OnClose, which the OK button also
 * reaches, runs the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class UITipBigDiolog : UIInstance, IMsgSender
{

    private static string morenshow = "内容加载中";
    public static UITipBigDiolog _ins = null;
    private UITipDiologBind _bind;
    /// <summary>
    /// The field is static, so a later Show replaces the callback of a dialog that is still open.
    /// </summary>
    private static Action CallBack { get; set; }

    public static void Show(string str, Action callBack = null)
    {
        UIMgr.Show<UITipBigDiolog>(obj =>
        {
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

    void OnOkBtn()
    {
        OnClose();
    }

    protected override void OnShow()
    {
        base.OnShow();
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.切换页面);
        string s = morenshow.Replace("\\n", "\n");
        _bind.myText.text = s;

    }

    public override void OnClose()
    {
        base.OnClose();
        CallBack?.Invoke();
    }

}

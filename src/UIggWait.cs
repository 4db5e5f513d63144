/*
 * Wait overlay that closes itself 2 seconds after each show. The static Close ends it early and
 * does nothing when no instance exists.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class UIggWait : UIInstance, IMsgSender
{
    public static UIggWait _ins;
    private static IMsgSender msgSender;
    public static void Show()
    {
        UIMgr.Show<UIggWait>(obj =>
        {
        });
    }
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
    }
    protected override void OnShow()
    {
        base.OnShow();
        Invoke("OnClose", 2);
    }





    public static void Close()
    {
        _ins?.OnClose();
    }
}

/*
 * Privacy agreement screen. Loading wires the four buttons and posts the app id to the privacy
 * endpoint, whose JSON reply goes to N_Privacy.Handle. Accepting requests Android permissions,
 * opens the loading view and destroys this screen; declining quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Android;
/// <summary>
/// 隐私协议界面
/// </summary>
public class UIYsxyView : UIInstance
{
    public static UIYsxyView _ins;
    UIYsxyViewBind _bind;

    public static void Show()
    {
        UIMgr.Show(delegate (UIYsxyView obj)
        {

        });
    }

    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIYsxyViewBind>();
        _bind.okBtn.onClick.AddListener(OKBtn);
        _bind.noBtn.onClick.AddListener(NOBtn);
        _bind.fwBtn.onClick.AddListener(FwBtn);
        _bind.ysBtn.onClick.AddListener(YsBtn);
        bg<int> NoTypeData = new bg<int>(StatesGame.app_id);
        SingBase<NetMgr>.Instance.GameToPost(NoTypeData, JieKouEnum.隐私协议相关, OKCall, FailCall);
        Debug.LogError("隐私协议相关");
    }

    protected override void OnShow()
    {
        base.OnShow();
        // Removes the shared jkgonggao object whenever this screen shows.
        Destroy(UIMgr._uiBind.jkgonggao);
    }

    private void FailCall(string obj)
    {
        // A failed request only opens an error dialog; the screen stays up.
        UITipDiolog.Show("网络连接异常");
    }
    private void OKCall(string json)
    {
        new N_Privacy.Handle().DoJsonOnCode(json);
    }
    private void YsBtn()
    {
        Application.OpenURL(StatesGame.privacy);
    }

    private void FwBtn()
    {
        Application.OpenURL(StatesGame.agreement);
    }
    private void OKBtn()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Calls requestPermission on the object stored in the Java class's static mActivity
            // field; other platforms skip this.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("mActivity");
            jo.Call("requestPermission");
        }
        UILoadingView.Show(0, true);
        Destroy(this.gameObject);
    }
    private void NOBtn()
    {
        // Application.Quit has no effect in the editor.
        Application.Quit();
    }
}

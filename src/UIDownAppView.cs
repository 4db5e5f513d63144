/*
 * Shows an app-update dialog and starts the install through an Android Java call. The static Show
 * stores the mandatory flag, URL, version and notes in static fields, so the values stay available
 * to the instance methods. OnLoadFinish wires the buttons once. OnShow subscribes to the 下载百分比
 * message and picks the buttons to show from the mandatory flag. OnClose unsubscribes and calls
 * GameController.Instance.IsNewOrOld.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
public class UIDownAppView : UIInstance, IMsgReceiver
{
 
    private UnityWebRequest ww;

   private  UIDownAppViewBind _bind;

    /// <summary>
    /// Set to the loaded instance in OnLoadFinish.
    /// </summary>
    public static   UIDownAppView _ins;
    static string Download_url;
    static  string Version_num;

    static  string Update_content;
    /// <summary>
    /// True shows only installBtn; false shows installBtn2 and closeBtn, so the user can dismiss
    /// the dialog.
    /// </summary>
    static bool isMustDown;

   public static void Show(bool v, string download_url, string version_num, string update_content)
    {
        UIMgr.Show<UIDownAppView>((obj) =>
        {
            isMustDown = v;
            Download_url = download_url;
            Version_num = version_num;
            Update_content = update_content;
      
        });
    }
    protected override void OnLoadFinish()
    {
        base.OnLoadFinish();
        _ins = this;
        _bind = GetComponent<UIDownAppViewBind>();
        _bind.installBtn.onClick.AddListener(OninstallBtn);
        _bind.installBtn2.onClick.AddListener(OninstallBtn);
        _bind.closeBtn.onClick.AddListener(OnClose);

        // Shows where the package is expected, under the app's persistent data folder.
        _bind.pathText.text = Application.persistentDataPath + "/1.apk";
    }

    protected override void OnShow()
    {
        base.OnShow(); 
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.下载百分比, ShowDownProgress);

        _bind.installBtn.gameObject.SetActive(isMustDown);
        _bind.installBtn2.gameObject.SetActive(!isMustDown);
        _bind.closeBtn.gameObject.SetActive(!isMustDown);

    
    }


    public override void OnClose()
    {
        base.OnClose();
        CMsgDispatcher.RemoveAllMessageHandler(this);

        GameController.Instance.IsNewOrOld();

    }

   
    /// <summary>
    /// param[0] must be a numeric string. It is parsed with the invariant culture so a '.' decimal
    /// works on any device, then rounded to one decimal; for example "42.37" becomes "42.4%".
    /// </summary>
    private void ShowDownProgress(params object[] param)
    {
        _bind.text100.text = double.Parse((string)param[0], System.Globalization.CultureInfo.InvariantCulture).ToString("0.0") + "%";
    }

    private void OninstallBtn()
    {
        // Disables the first install button so a second press cannot repeat the Java call.
        _bind.installBtn.interactable = false;
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");
        // Calls the static Java method "install" on the UnityPlayerActivity class with the stored
        // download URL; this works only on an Android player.
        jc.CallStatic("install", Download_url);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (ww != null) _bind.text100.text = ww.downloadProgress + " ";
    }

}

/*
 * Polls the Android activity every three seconds until a login reply arrives, then splits that
 * pipe-separated reply into StatesGame fields and tells the loading view. The other public
 * one-string handlers copy device and channel values into StatesGame, forward download progress,
 * or raise an ad request through CMsgDispatcher. WxOK is the shared flag: WxCallBack sets it, and
 * GetWx checks it before each call to Java.
 */
using UnityEngine;
public class AndroidCallBack : MonoBehaviour, IMsgSender
{
    bool WxOK
    {
        get;set;
    }
    private void Awake()
    {

        Debug.LogError("开始向安卓发消息");
        // Polling starts only when no value is saved under the "用户uID" key. The first call comes
        // after 2 seconds, then one every 3 seconds. Once WxOK is true, each later tick does
        // nothing.
        if (!PlayerPrefs.HasKey("用户uID"))
        {
            InvokeRepeating("GetWx", 2, 3);
        }
    }

    void GetWx()
    {
        if(!WxOK)
        {
            // The Java class handle is created and disposed on every tick, so no reference is held
            // between calls.
            AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayerActivity");
            ajc.CallStatic("GetUnityCall");
            ajc.Dispose();
        }

    }
    public void WxCallBack(string str)
    {
        // The flag is set before parsing, so polling stops even if the reply is malformed.
        WxOK = true;
        Debug.LogError("unityWxCallBack:" + str);
        string[] s = str.Split('|');
        Debug.LogError("unityWxCallBack几个:" + s.Length);

        foreach(string ss in s) 
        {
            Debug.LogError("返回的微信属性:  " + ss);
        }

        // The fields are read by position: openid, unionid, nickname, face. For example, "a|b|c|d"
        // gives openid "a" and face "d". A reply with fewer than four parts throws here.
        StatesGame.openid = s[0] ?? "";
        StatesGame.unionid = s[1] ?? "";
        StatesGame.nickname = s[2] ?? "";
        StatesGame.face = s[3] ?? "";
        UILoadingView._ins.WxCallBack();
    }
    /// <summary>
    /// WxOK stays false on failure, so GetWx keeps asking.
    /// </summary>
    public void WxCallFaill(string str)
    {
        UITipDiolog.Show(str, null);
        UILoadingView._ins.WxCallBackFaill();
    }
    public void IemiCallBack(string str)
    {
        Debug.LogError("unityIemiCallBack:" + str);
        StatesGame.imei = str;
    }

    public void OAIDCallBack(string str)
    {
        Debug.LogError("unityOAIDCallBack:" + str);
        StatesGame.android_id = str;
    }
    public void PinPaiCallBack(string str)
    {
        Debug.LogError("PinPaiCallBack:" + str);
        StatesGame.phone_brand = str;
    }
    public void QuDaoCallBack(string str)
    {
        Debug.LogError("QuDaoCallBack:" + str);
        StatesGame.agent_id = str;
    } 
    public void SoftIdCallBack(string str)
    {
        Debug.LogError("SoftIdCallBack:" + str);
        StatesGame.soft_id = str;
    }
    /// <summary>
    /// 获取风控字符串
    /// </summary>
    /// <param name="str"></param>
    public void AliyunYSBack(string str)
    {
        Debug.LogError("unityOAIDCallBack:" + str);
        StatesGame.device_token = str;
    }

    public void DownProgressCallBack(string str)
    {
        // The progress string is passed on unparsed, as a one-element argument array.
        CMsgDispatcher.DispatchMessage(this, ECustomMessageType.下载百分比, new object[] {str});
    }
    public void GetAliYun(string str)
    {
        StatesGame.device_token = str;
        Debug.Log("阿里云风控成功回调");
    }

    void OnApplicationPause(bool pause)
    {
        //APK进入后台，再次弹出广告
        Debug.LogError("游戏状态切换"+ pause.ToString() + GGMgr.IsOnReward1second.ToString());
        // A full-screen ad is requested only on resume (pause false), and only while
        // GGMgr.IsOnReward1second is false.
        if (!pause && !GGMgr.IsOnReward1second)
        {

            CMsgDispatcher.DispatchMessage(this,ECustomMessageType.显示广告, new object[] { GGname.全屏广告, null });
        }
    }
}

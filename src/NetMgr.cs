/*
 * Sends the game's HTTP POST requests to a fixed table of server endpoints keyed by JieKouEnum,
 * and also loads remote images into UI Images. Every JSON body is RSA-encrypted through RsaMgr
 * before upload. Gameplay code calls a GameToPost overload, which resolves the URL and starts a
 * coroutine that reports success only when the reply parses with code 1. Init instead runs login,
 * device risk reporting and ad config retrieval in a fixed order, awaiting each request before a
 * handler consumes its reply. Every Post variant writes its reply to the shared DowmJson string,
 * which Init reads right after each awaited request.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class NetMgr : SingBase<NetMgr>, IMsgReceiver
{
    /// <summary>
    /// Set back to true at the start of Init and cleared by InitPostfailCallBack; Init reads it
    /// once at the end, only to choose which outcome to log.
    /// </summary>
    public bool ProcedureOK { get; set; } = true;
    /// <summary>
    /// Holds the body of the latest reply; the Post variants that take a body clear it first, so a
    /// failed request leaves it empty instead of holding an earlier reply.
    /// </summary>
    private string DowmJson { get; set; }//下载回来的字符串数据
    public bool DangerPhone { get; set; }

    /// <summary>
    /// Maps each interface enum to its endpoint URL; indexing with a value that has no entry here
    /// throws KeyNotFoundException inside GameToPost or Init.
    /// </summary>
    private static readonly Dictionary<JieKouEnum, string> jkDic = new Dictionary<JieKouEnum, string>()
    {
        //隐私协议合规
        {JieKouEnum.隐私协议相关,"https://api.fruitgame.example/api/v79.User/first" },
        //获取广告数据
        { JieKouEnum.获取广告数据接口 ,"https://api.fruitgame.example/api/v79.ad/getAdConfig"},
        //手机串号_微信登录
        { JieKouEnum.手机串号_微信登录接口 ,"https://api.fruitgame.example/api/v79.user/imeiLogin"},
        //ID登录
        { JieKouEnum.手机ID登录接口 ,"https://api.fruitgame.example/api/v79.user/initData"},
        //设备风险识别接口
        { JieKouEnum.设备风险识别 ,"https://api.fruitgame.example/api/v79.User/getUserSaf"},
        //版本更新接口
        { JieKouEnum.版本更新接口 ,"https://api.fruitgame.example/api/v79.common/version"},
        //埋点数据接口
        { JieKouEnum.埋点数据接口 ,"https://api.fruitgame.example/api/v79.event_tracking_log/addLog"},
        //投诉接口
        { JieKouEnum.投诉接口 ,"https://api.fruitgame.example/api/v79.complaint/doComplaint"},
        //广告封禁上报接口
        { JieKouEnum.广告封禁上报接口 ,"https://api.fruitgame.example/api/v79.ad_prohibit_user_log/addLog"},
        //获取存钱罐数据接口
        { JieKouEnum.获取存钱罐数据接口 ,"https://api.fruitgame.example/api/v79.user/getCqgData"},
        //领取存钱罐的红包券接口
        { JieKouEnum.领取存钱罐的红包券接口 ,"https://api.fruitgame.example/api/v79.user/getCqgGold"},

        //首页
        { JieKouEnum.首页数据 ,"https://api.fruitgame.example/api/v79.Home/index"},


        //提现页面接口
        { JieKouEnum.提现页面数据接口 ,"https://api.fruitgame.example/api/v79.cash_out/cashOutPage"},
        //提现提交接口
        { JieKouEnum.提现提交接口 ,"https://api.fruitgame.example/api/v79.cash_out/doCashOut"},
        //提现记录
        { JieKouEnum.提现记录数据 ,"https://api.fruitgame.example/api/v79.cash_out/getLog"},

      


        //领取红包
        { JieKouEnum.领取红包奖励 ,"https://api.fruitgame.example/api/v79.task/collectHb"},



        //获取签到数据
        { JieKouEnum.获取签到数据 ,"https://api.fruitgame.example/api/v79.sign/index"},
        //执行签到
        { JieKouEnum.执行签到,"https://api.fruitgame.example/api/v79.sign/doSign"},




        //获取任务
        { JieKouEnum.获取任务 ,"https://api.fruitgame.example/api/v79.task/dailyTaskPage"},
        //领取所有任务奖励
        { JieKouEnum.领取每日任务奖励,"https://api.fruitgame.example/api/v79.task/collectDailyTaskHb"},
        //领取点击得钱
        { JieKouEnum.领取点击领钱奖励,"https://api.fruitgame.example/api/v79.task/getDjlqReward"},



        //获取抽奖转盘数据
        { JieKouEnum.抽奖转盘数据接口,"https://api.fruitgame.example/api/v79.luck_draw/getLuckDrawData"},
        //转盘抽奖
        { JieKouEnum.转盘抽奖接口,"https://api.fruitgame.example/api/v79.luck_draw/doLuckDraw"},
    };
    /// <summary>
    /// Posts a caller-supplied JSON string; an empty string is replaced by the JSON of a
    /// t&lt;int&gt; built from StatesGame.id, so an empty request still sends a body.
    /// </summary>
    public void GameToPost(string json, JieKouEnum jieKouEnum, Action<string> callBack, Action<string> failAction)
    {

        //服务器要求发送一个返回的JSON
        string returnMsg = JsonMapper.ToJson(new t<int>(StatesGame.id));

        json = json == "" || json == string.Empty ? returnMsg : json;

        Debug.Log("开始post" + jieKouEnum.ToString());
        // StartCoroutine returns at once; callBack or failAction fires later, when the request
        // finishes or fails.
        StartCoroutine(Post(jkDic[jieKouEnum], json, callBack, failAction));
    }

    /// <summary>
    /// Posts only the default body built from StatesGame.id, for interfaces that need nothing else.
    /// </summary>
    public void GameToPost(JieKouEnum jieKouEnum, Action<string> callBack, Action<string> failAction)
    {
        //服务器要求发送一个返回的JSON
        string returnMsg = JsonMapper.ToJson(new t<int>(StatesGame.id));

        Debug.Log("开始post" + jieKouEnum.ToString());
        StartCoroutine(Post(jkDic[jieKouEnum], returnMsg, callBack, failAction));
    }

    /// <summary>
    /// Passes a null failAction; Post invokes its callbacks with ?. so a failure is then only
    /// logged.
    /// </summary>
    public void GameToPost(JieKouEnum jieKouEnum, Action<string> callBack)
    {
        GameToPost(jieKouEnum, callBack, null);
    }

    /// <summary>
    /// Serializes k and posts it with no success or failure callback.
    /// </summary>
    public void GameToPost<K>(K k, JieKouEnum jieKouEnum)
    {
        GameToPost(k, jieKouEnum, null, null);
    }

    /// <summary>
    /// Serializes any object k with JsonMapper and hands the text to the string overload, which
    /// resolves the URL and starts the request.
    /// </summary>
    public void GameToPost<K>(K k, JieKouEnum jieKouEnum, Action<string> callBack, Action<string> failAction)
    {
        //服务器要求发送一个返回的JSON
        string returnMsg = JsonMapper.ToJson(k);
        GameToPost(returnMsg, jieKouEnum, callBack, failAction);
    }
    /// <summary>
    /// Reads the stored user id, first writing 0 when the key is missing; Init treats 0 as having
    /// no stored account and uses the device/WeChat login.
    /// </summary>
    int myID { get { if (!PlayerPrefs.HasKey("用户uID")) PlayerPrefs.SetInt("用户uID", 0); return PlayerPrefs.GetInt("用户uID"); } }
    string FailMsg { get; set; }

    /// <summary>
    /// Runs the startup sequence; ProcedureOK only turns false through InitPostfailCallBack, on the
    /// 返回值错误 message that a handler sends for an error code or for the empty reply of a failed Post.
    /// </summary>
    public IEnumerator Init()
    {
        // Reset on every run so a failure recorded by an earlier Init does not mark this one as
        // failed.
        ProcedureOK = true;

        //添加返回错误信息的回调
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.返回值错误, InitPostfailCallBack);


        Debug.LogError("安卓id是:" + StatesGame.android_id);
        Debug.LogError("imei是:" + StatesGame.imei);

        //编辑器
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // In the Windows editor there is no device data, so a fixed test payload with literal
            // placeholder values goes to the device/WeChat login endpoint.
            var data = new u<int, string, string, string, string, string, string, string, string, string, int, string, int, int, int, string, string>
                (1, StatesGame.imei, StatesGame.android_id, StatesGame.android_id, "android", "unity", "编辑器测试", "1", "1", StatesGame.soft_name, StatesGame.app_id, Application.version, StatesGame.version_code, 6666668, 8888886, "测试昵称1", "无法获取");
            yield return StartCoroutine(Post(jkDic[JieKouEnum.手机串号_微信登录接口], JsonMapper.ToJson(data)));
        }

        else
        {
            //普通
            if (myID == 0)
            {
                // A device with no stored id logs in with its device identifiers plus the WeChat
                // openid, unionid, nickname and face held in StatesGame.
                var data = new w<int, string, string, string, string, string, string, string, string, string, int, string, int, string, string, string, string>
                    (1, StatesGame.imei, StatesGame.android_id, StatesGame.android_id, "android", StatesGame.phone_brand, SystemInfo.deviceModel, StatesGame.agent_id, StatesGame.soft_id, StatesGame.soft_name, StatesGame.app_id, Application.version, StatesGame.version_code, StatesGame.openid, StatesGame.unionid, StatesGame.nickname, StatesGame.face);
                Debug.LogError("发送的登录json  " + JsonMapper.ToJson(data));
                yield return StartCoroutine(Post(jkDic[JieKouEnum.手机串号_微信登录接口], JsonMapper.ToJson(data)));
            }

            //带用户id的登录
            else
            {
                // With a stored id, only the id, agent id and version code are sent, to the ID
                // login endpoint.
                var data = new ba<int, string, int>(myID, StatesGame.agent_id, StatesGame.version_code);
                Debug.LogError("发送的登录json  " + JsonMapper.ToJson(data));
                yield return StartCoroutine(Post(jkDic[JieKouEnum.手机ID登录接口], JsonMapper.ToJson(data)));
            }
        }

        // Runs after the awaited login post, so DowmJson holds that reply, or an empty string if
        // the request failed.
        new N_Login.Handle().DoJsonOnCode(DowmJson);
        Debug.LogError("登录服务器");

        // Built only after the login reply has been handled, so it reads StatesGame.id as that
        // handler leaves it.
        var riskData = new bb<string, int, int, string>(StatesGame.device_token, StatesGame.id, StatesGame.app_id, StatesGame.imei);
        yield return StartCoroutine(Post(jkDic[JieKouEnum.设备风险识别], JsonMapper.ToJson(riskData)));

        // Must run before the next Post, which clears DowmJson as its first step.
        new AliDanger.Handle().DoJsonOnCode(DowmJson);
        Debug.LogError("设备风险识别上报");
        var adData = new bc<int, string, string, int, int>(StatesGame.id, "android", StatesGame.agent_id, StatesGame.app_id, StatesGame.version_code);
        // This request goes out after the risk reply has been handled, so it carries StatesGame.id
        // as it stands at that point.
        yield return StartCoroutine(Post(jkDic[JieKouEnum.获取广告数据接口], JsonMapper.ToJson(adData)));
        new N_GetGGcode.Handle().DoJsonOnCode(DowmJson);
        Debug.LogError("获取广告开始");

        // Only logs the outcome; nothing here retries, and nothing stops a caller that yields on
        // Init.
        if (ProcedureOK)
        {
            Debug.LogError("网络初始化成功");

        }
        else
        {
            Debug.LogError("初始化失败:" + FailMsg);

        }



        yield return null;
    }

    /// <summary>
    /// Expects the failure text as the first parameter and keeps it in FailMsg for the log at the
    /// end of Init; a non-string first argument throws InvalidCastException.
    /// </summary>
    void InitPostfailCallBack(params object[] param)
    {
        ProcedureOK = false;
        FailMsg = (string)param[0];
    }

    // 普通请求，无回调
    IEnumerator Post(string url)
    {
        // Sends a POST with no body and, on success, stores the reply in DowmJson; unlike the
        // other variants, it does not clear DowmJson first.
        var webRequest = new UnityWebRequest(url, "POST");
        webRequest.downloadHandler = new DownloadHandlerBuffer();
        webRequest.timeout = 15;
        yield return webRequest.SendWebRequest();

        // Either error flag leads only to log output, and DowmJson is not written.
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
            Debug.Log("网络错误了");
        }
        else
        {
            if (webRequest.isDone)
            {
                Debug.Log("服务器post成功");
                DowmJson = webRequest.downloadHandler.text;
            }
            else
            {
                Debug.Log("连接超时了");
            }
        }

    }
    // 普通请求，无回调
    IEnumerator Post(string url, string jsonData)
    {
        // Cleared first so that, when this request fails, Init's handler gets an empty string
        // instead of an earlier step's reply.
        DowmJson = "";
        var webRequest = new UnityWebRequest(url, "POST");
        // The body is the Base64 text of the RSA-encrypted JSON, sent as UTF-8 under a
        // Content-Type of application/json.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(RsaMgr.GetEncryptedMsg(jsonData));
        webRequest.SetRequestHeader("Content-Type", "application/json");
        webRequest.uploadHandler = new UploadHandlerRaw(bytes);
        webRequest.downloadHandler = new DownloadHandlerBuffer();
        // 15 s for Init's steps, against 10 s in the callback variant.
        webRequest.timeout = 15;
        yield return webRequest.SendWebRequest();
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
            Debug.Log("网络错误了");
        }
        else
        {
            if (webRequest.isDone)
            {
                Debug.Log("服务器post成功");
                DowmJson = webRequest.downloadHandler.text;
            }
            else
            {
                Debug.Log("连接超时了");
            }
        }

    }




    // 普通请求，回调通知有无成功
    IEnumerator Post(string url, string jsonData, Action<string> isDone, Action<string> failAction)
    {
        // This variant reports through callbacks, but it still overwrites the shared DowmJson that
        // Init also reads.
        DowmJson = "";
        var webRequest = new UnityWebRequest(url, "POST");
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(RsaMgr.GetEncryptedMsg(jsonData));
        webRequest.SetRequestHeader("Content-Type", "application/json");
        webRequest.uploadHandler = new UploadHandlerRaw(bytes);
        webRequest.downloadHandler = new DownloadHandlerBuffer();
        webRequest.timeout = 10;
        yield return webRequest.SendWebRequest();
        if (webRequest.isHttpError || webRequest.isNetworkError)
        {
            Debug.Log(webRequest.error);
            Debug.Log("网络错误了");
            // Transport or HTTP failures pass a fixed message to failAction, and isDone is not
            // called.
            failAction?.Invoke("网络错误了");
        }
        else
        {
            if (webRequest.isDone)
            {
                DowmJson = webRequest.downloadHandler.text;

                // A fresh TestJson stands in if parsing throws; the error is logged, and the code
                // check below then runs on that instance's default values.
                TestJson tb = new TestJson();
                try
                {
                    tb = JsonMapper.ToObject<TestJson>(DowmJson);
                }
                catch (Exception e)
                {
                    Debug.LogError("强转json出错,请检查该接口 " + url + "    " + e);
                }


                // Success means the server's code field equals 1, and isDone then receives the
                // whole raw reply to parse; any other code passes the server's msg text to
                // failAction.
                if (tb.code == 1)
                    isDone?.Invoke(DowmJson);
                else
                    failAction?.Invoke(tb.msg);
            }
            else
            {
                Debug.Log("连接超时了");
                failAction?.Invoke("连接超时了");
            }
        }
    }







    /// <summary>
    /// 下载网络图片
    /// </summary>
    /// <param name="toReconnection">重连</param>
    public IEnumerator DownloadPicUrl(string url, Image img, bool toReconnection = true)
    {
        //判空
        if (string.IsNullOrEmpty(url) || url == "无法获取")
        {
            // Empty URLs and the 无法获取 placeholder, which StatesGame uses for unknown values, end
            // the coroutine without a request or a retry.
            yield break;
        }
        Debug.LogError(url);
        // A GET request whose texture download handler decodes the image.
        var www = new UnityWebRequest(url);
        var texDl = new DownloadHandlerTexture();
        www.downloadHandler = texDl;
        yield return www.SendWebRequest();

        // Success needs a non-null decoded texture as well as a response with no error flags.
        if (www.isDone && !www.isHttpError && !www.isNetworkError && texDl.texture != null)
        {
            // The sprite covers the whole texture, with its pivot at the bottom-left corner
            // (Vector2.zero).
            Rect rect = new Rect(0, 0, texDl.texture.width, texDl.texture.height);
            img.sprite = Sprite.Create(texDl.texture, rect, Vector2.zero);
            Debug.LogError("头像回调成功");
            yield break;
        }
        // The retry call omits toReconnection, so it defaults to true and attempts repeat every 10
        // s until one succeeds; passing false makes a single attempt.
        if (toReconnection)
        {
            yield return new WaitForSeconds(10);
            StartCoroutine(DownloadPicUrl(url, img));
            Debug.LogError("头像回调失败,继续尝试");
        }

    }


}

/*
 * Runs the game's ads through an ad SDK: it keeps one GGS slot per ad type, preloads them in the
 * background and shows them when a "show ad" message arrives. GGInit registers the message
 * handler, starts the splash ad and then starts a repeating poll, TELRAVIK2, which preloads at
 * most one slot from JL_QP at a time and times out slow loads. LoadADs builds each SDK ad unit and
 * passes it a load callback bound to its slot, and those callbacks set the slot's LoadSuccess and
 * isLoading flags that the poll reads. ShowADS shows a ready ad with an interaction callback that
 * reports shows and clicks over UdpMgr, resets the slot flags and runs the caller's Action at a
 * point that depends on the ad type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ByteDance.Union;
using System;
using Zuma;
using DG.Tweening;
using System.Linq;

public class GGMgr : SingBase<GGMgr>, IMsgReceiver, IMsgSender
{
    /// <summary>
    /// A load counts as timed out once its timeout reaches this value, checked with &gt;= in
    /// TELRAVIK2.
    /// </summary>
    private const int timeMax = 61;
    /// <summary>
    /// This is the poll period in seconds for TELRAVIK2. It is also the step added to a loading ad's
    /// timeout, so the two must stay equal for timeMax to mean seconds.
    /// </summary>
    private const int pinglvTime = 5;
    public const bool isDebug = false;
    /// <summary>
    /// Set to true when the splash load ends in any way: an error, a successful load or a load
    /// timeout.
    /// </summary>
    public static bool kaipinLoad = false;

    /// <summary>
    /// The SDK's Java ad manager. The three get*Option helpers fetch it on first use and then reuse
    /// it.
    /// </summary>
    private AndroidJavaObject mAdManager = null;

    /// <summary>
    /// True from an interstitial's OnAdShow until its dismiss, fill failure or show failure.
    /// </summary>
    public static bool HasCPGG { get; set; } = false;
    private bool BannerSurvival { get; set; } = false;

    /// <summary>
    /// Backing field. Set true just before a rewarded video is shown, and cleared two seconds after
    /// that video closes, fails to fill or fails to show.
    /// </summary>
    private static bool isOnReward1second = false;
    public static bool IsOnReward1second
    {
        get
        {
            return isOnReward1second;
        }

        set
        {
            isOnReward1second = value;
        }
    }
    /// <summary>
    /// These are the ad slots. Lookups use List.Find, so only the first entry for each GGname is
    /// ever used, and list order decides which slot the poll loop preloads first.
    /// There is one slot per GGname, in enum order, so that SetGGcode finds each one.
    /// </summary>
    public List<GGS> ggs { get; set; } = ((GGname[])Enum.GetValues(typeof(GGname))).Select(n => new GGS { ggName = n }).ToList();

    /// <summary>
    /// Replaces the ad code of the first slot with this name. The code is read when the next load
    /// is built, so change it before GGInit. Once GGInit has loaded the splash slot it removes it,
    /// and a later call for the splash slot only logs an error.
    /// </summary>
    public void SetGGcode(GGname gname, string adID)
    {
        GGS gg = ggs.Find(x => x.ggName == gname);
        if (gg != null)
        {
            Debug.Log(string.Format("{0}代码位{1}更新为{2}  !!", gname.ToString(), gg.adID, adID)); ;
            gg.adID = adID;
        }
        else
        {
            Debug.LogError("广告代码位设置失败!!" + gname.ToString() + adID); ;
        }

    }

    /// <summary>
    /// The ad types the poll loop preloads, one at a time. Banner and splash slots are not in this
    /// list, so the poll never starts them.
    /// </summary>
    List<GGname> JL_QP = new List<GGname> { 
        GGname.插屏广告1,
        GGname.激励视频,
        GGname.原生信息流广告,
        GGname.全屏广告
    };
    /// <summary>
    /// The message handler is registered before the editor check, so ShowADS also runs in the
    /// editor. There it takes its shortcut and loads nothing.
    /// </summary>
    public void GGInit()
    {
        CMsgDispatcher.AddMessageHandler(this, ECustomMessageType.显示广告, ShowADS);
        if (Application.platform == RuntimePlatform.WindowsEditor) return;

        // The splash ad is loaded only when its slot has a non-empty code. The slot is then taken
        // out of ggs, so the poll and ShowADS no longer see it.
        var i = ggs.Find(x => x.ggName == GGname.开屏广告);
        if (i != null && !string.IsNullOrEmpty(i.adID)) //如果有开屏 广告
        {
            LoadNormalSplashAd(i);
            ggs.Remove(i);
        }
        // This runs TELRAVIK2 at once and then every pinglvTime seconds for the life of this
        // component.
        this.InvokeRepeating("TELRAVIK2", 0, pinglvTime);
    }

    /// <summary>
    /// Each tick does three things. It logs the ready slots. If no JL_QP slot is loading, it starts
    /// the first JL_QP slot that is not ready. Then it advances or expires the timeout of the first
    /// slot, of any type, that is loading but not ready.
    /// </summary>
    private void TELRAVIK2()
    {
        foreach (var item in ggs)
        {
            if (item.LoadSuccess)
            {
                Debug.LogError("已经加载好的广告" + item.ggName.ToString());
            }
        }
        // The count covers only JL_QP slots. A load started here gates the next one until a
        // callback or the timeout clears isLoading.
        var count = ggs.Where(x => x.isLoading == true && JL_QP.Contains(x.ggName)).Count();
        // Find returns the first match in list order. A slot that keeps failing is therefore
        // picked again on the next free tick, ahead of any slot after it.
        var def = ggs.Find(x => x.LoadSuccess == false && JL_QP.Contains(x.ggName));
        if (count <= 0 && def != null) //只能有一个在预加载
        {
            Debug.LogError("正在预加载的广告为:" + def.ggName + " " + count + "个");
            // isLoading is set before LoadADs so that a callback which clears it during the load
            // is not overwritten afterwards. The timeout starts from zero for each attempt.
            def.isLoading = true;
            def.timeout = 0;
            LoadADs(def);
        }
        // This is a separate lookup, so it may find a different slot from def. A load started by
        // ShowADS through LoadADs never sets isLoading, so the timeout ignores it.
        var speloading = ggs.Find(x => x.LoadSuccess == false && x.isLoading == true);


        if (speloading != null)
        {
            // Example: a load starts on a tick and the same tick raises its timeout to 5. Later
            // ticks raise it to 10, 15 and so on up to 65. On the tick after it reaches 65, about
            // 65 seconds after the start, 65 >= 61 clears isLoading, and the next tick starts a
            // new load.
            if (speloading.timeout >= timeMax)
            {
                speloading.isLoading = false; //加载超时停止加载当前这个广告
            }
            else
            {
                speloading.timeout += pinglvTime;
            }
        }

    }

    /// <summary>
    /// Message handler for showing an ad. param[0] must be a GGname. An optional param[1] is an
    /// Action that each ad type runs at its own point: after rendering for native, at close for
    /// full screen, on reward verification for rewarded video, and at show for interstitial.
    /// </summary>
    private void ShowADS(params object[] param)
    {
        GGname ggname = (GGname)param[0];
        Debug.Log($"开始显示广告{ggname}");
        Action action = param.Length > 1 ? (Action)param[1] : null;
        // In the editor the Action runs at once with no ad. For rewarded video the quest progress
        // is also raised, so quests behave as they would on a device.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            Debug.Log("编辑器状态,无须广告直接成功回调");
            if (action != null)
            {
                action.Invoke();
            }
            if (ggname == GGname.激励视频)
            {
                CMsgDispatcher.DispatchMessage(this, ECustomMessageType.任务完成度加1, Quest_enum.累计观看广告10次, 1);
            }
            return;
        }
        // The splash slot is removed by GGInit, so it ends up here as not deployed.
        var gg = ggs.Find(x => x.ggName == ggname);
        if (gg == null)
        {
            Debug.LogError("没有部署该广告" + ggname);
            return;
        }

        Dictionary<string, object> extraInfo = new Dictionary<string, object>();
        Dictionary<string, object> loadExtraInfo = new Dictionary<string, object>();
        switch (ggname)
        {
            case GGname.原生信息流广告:
                // myNativeAd01 is set only by FeedAdListener after a load that returned at least
                // one ad, and it is cleared when that ad shows or is dismissed. Each native ad can
                // therefore be shown only once.
                if (SingBase<GGMgr>.Instance.myNativeAd01 == null)
                {
                    String message = "请先加载广告或等待广告加载完成";
                    Debug.Log("<Unity Log>..." + message);
                    ToastManager.Instance.ShowToast(message);
                    break;
                }
                NativeAdInteractionCallback callback = new NativeAdInteractionCallback(action, gg);
                myNativeAd01.SetAdInteractionListener(callback);
                myNativeAd01.ShowNativeAd(0, .0f, .0f);
                break;
            case GGname.banner:
                break;
            case GGname.开屏广告:
                break;
            case GGname.全屏广告:
                // The readiness check asks the SDK, not the slot's LoadSuccess flag. When no ad is
                // ready, this branch starts a load right away, outside the poll's one-at-a-time
                // gate.
                if (ABUFullScreenVideoAd.isReady())
                {
                    extraInfo.Add(ABUConstantHelper.ABUShowExtroInfoKeySceneType, ABURitSceneType.ABURitSceneType_game_finish_rewards);
                    loadExtraInfo.Add(ABUConstantHelper.ABUShowExtroInfoKeySceneType, ABURitSceneType.BURitSceneType_custom);
                    loadExtraInfo.Add(ABUConstantHelper.ABUShowExtroInfoKeySceneDescription, "custom info");
                    ABUFullScreenVideoAd.ShowFullVideoAdWithRitScene(new FullScreenVideoAdInteractionCallback(action, gg), loadExtraInfo);
                }
                else
                {
                    String message = "请先加载广告或等待广告加载完成";
                    Debug.Log("<Unity Log>..." + message);
                    ToastManager.Instance.ShowToast(message);
                    CMsgDispatcher.DispatchMessage(this, ECustomMessageType.提示飞行字, "广告暂未加载完毕");
                    LoadADs(gg);
                }
                break;
            case GGname.激励视频:
                // The quest progress, the wait screen and IsOnReward1second are all updated before
                // the SDK show call. The quest is counted even if the video later fails to play.
                if (ABURewardVideoAd.isReady())
                {
                    UIggWait.Show();
                    CMsgDispatcher.DispatchMessage(this, ECustomMessageType.任务完成度加1, Quest_enum.累计观看广告10次, 1);
                    extraInfo.Add(ABUConstantHelper.ABUShowExtroInfoKeySceneType, ABURitSceneType.ABURitSceneType_game_finish_rewards);
                    loadExtraInfo.Add(ABUConstantHelper.ABUShowExtroInfoKeySceneType, ABURitSceneType.BURitSceneType_custom);
                    loadExtraInfo.Add(ABUConstantHelper.ABUShowExtroInfoKeySceneDescription, "custom info");
                    Debug.LogError("开始启动激励视频");
                    IsOnReward1second = true;
                    ABURewardVideoAd.ShowRewardVideoAdWithRitScene(new RewardAdInteractionListener(action, gg), extraInfo);
                    // The flags are cleared straight after the show request. This lets the poll
                    // start preloading the next rewarded video while this one plays.
                    gg.LoadSuccess = false;
                    gg.isLoading = false;
                }
                else
                {
                    SingBase<TipsMgr>.Instance.ShowTip("广告正在加载中", 2f, 90f);
                    String message = "请先加载广告或等广告加载完成";
                    Debug.LogError("请先加载广告或等广告加载完成..." + message);
                    ToastManager.Instance.ShowToast(message);
                    CMsgDispatcher.DispatchMessage(this, ECustomMessageType.提示飞行字, "广告暂未加载完毕");
                    LoadADs(gg);
                }
                break;
            case GGname.插屏广告1:
                // An interstitial that is not ready only shows a toast. Unlike the video types,
                // this branch starts no load, so the poll loop has to fetch it.
                if (ABUInterstitialAd.isReady())
                {
                    InterstitialAdInteractionCallback callback2 = new InterstitialAdInteractionCallback(action, gg);
                    ABUInterstitialAd.ShowInteractionAd(callback2);
                }
                else
                {
                    String message = "请先加载广告或等待广告加载完成";
                    Debug.Log("<Unity Log>..." + message);
                    ToastManager.Instance.ShowToast(message);
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Coroutine that clears IsOnReward1second two seconds after it starts. The reward listener
    /// starts it on the GGMgr singleton when the video closes, fails to fill or fails to show.
    /// </summary>
    IEnumerator CanQuanPing()
    {
        yield return new WaitForSeconds(2);
        Debug.LogError("CCED激励IsOnReward1second = false");
        IsOnReward1second = false;
    }


    /// <summary>
    /// The last native ad loaded by FeedAdListener, or null. ShowADS reads it, and the native
    /// interaction callbacks clear it.
    /// </summary>
    private ABUNativeAd myNativeAd01 = null;


    /// <summary>
    /// Starts an SDK load for one slot, using that slot's current adID. It does not touch isLoading
    /// or timeout; the load callbacks bound to gg clear or set the flags. Splash and banner slots
    /// are ignored here.
    /// </summary>
    void LoadADs(GGS gg)
    {
        switch (gg.ggName)
        {
            case GGname.插屏广告1:
                // The two bool arguments of the video option helper are passed on to the Java
                // getTTVideoOption call as useExpress2IfCanForGDT and muted.
                var builder = new ABUAdUnit.Builder()
                    .SetCodeId(gg.adID)
                    .SetImageAcceptedSize(330, 495)
                    .SetExpressIfCan(true)
                    .SetTTVideoOption(getFullVideoOrFeedTTVideoOption(true, false))
                    .SetUseExpress2IfCanForGDT(true);
                ABUAdUnit adUnit = builder.Build();
                ABUInterstitialAd.LoadInterstitialAd(adUnit, new InterstitialAdCallback(gg));
                break;
            case GGname.全屏广告:

                ABUAdUnit adUnit3 = new ABUAdUnit.Builder()
                .SetCodeId(gg.adID)
                .SetUseExpress2IfCanForGDT(false)
                .SetImageAcceptedSize(1080, 1920)
                .SetTTVideoOption(getFullVideoOrFeedTTVideoOption(false, false))
                .Build();
                ABUFullScreenVideoAd.LoadFullScreenVideoAd(adUnit3, new FullScreenVideoAdCallback(gg));

                break;
            case GGname.激励视频:
                // The player's StatesGame.id is sent as the user ID of the rewarded video.
                ABUAdUnit adUnit1 = new ABUAdUnit.Builder()
                .SetCodeId(gg.adID)
                .SetImageAcceptedSize(1080, 1920)
                .SetRewardName("金币") //奖励的名称
                .SetRewardAmount(3)  //奖励的数量
                .SetUserID(StatesGame.id.ToString())//用户id,必传参数
                .SetMediaExtra("media_extra")//附加参数，可选
                .SetExpressIfCan(false)//激励视频 使用自渲染布局
                .SetTTVideoOption(getRewardVideoTTVideoOption())//获取激励视频配置
                .Build();
                ABURewardVideoAd.LoadRewardVideoAd(adUnit1, new RewardVideoAdListener(gg));
                break;
            case GGname.原生信息流广告:
                // A native load asks for one ad. FeedAdListener keeps only the first ad it gets.
                ABUAdUnit adUnit2 = new ABUAdUnit.Builder()
                    .SetCodeId(gg.adID)
                    .SetAdmobNativeAdOptions(getAdmobNativeAdOptions())
                    .SetExpressIfCan(true)
                    .SetTTVideoOption(getFullVideoOrFeedTTVideoOption(false, true))
                    .SetExpressViewAcceptedSize(900, 1200) //宽高的单位dp会转化为px
                    .SetAdCount(1)
                    .Build();
                ABUNativeAd.LoadNativeAd(adUnit2,new FeedAdListener(gg));
                break;
            case GGname.开屏广告:
                break;
            default:
                break;
        }
    }

    /**
     * 设置原生视频参数
     *
     * @return
     */
    private AndroidJavaObject getAdmobNativeAdOptions()
    {
        // Lazily gets the SDK's Java ad manager, then calls the Java method of this name on it.
        if (mAdManager == null)
        {
            mAdManager = ABUAdSDK.GetAdManager();
        }
        return mAdManager.Call<AndroidJavaObject>("getAdmobNativeAdOptions");
    }

    /// <summary>
    /// Loads a splash ad the size of the screen, with a 3-second load timeout. SplashAdListener
    /// shows it as soon as it loads.
    /// </summary>
    public void LoadNormalSplashAd(GGS hasKaip)
    {
        var codeID = hasKaip.adID;
        ABUAdUnit adUnit = new ABUAdUnit.Builder()
        .SetCodeId(codeID)
        .SetImageAcceptedSize(Screen.width, Screen.height)
        .SetExpressIfCan(true)
        .Build();
        int timeout = 3;//超时设置，单位秒
        ABUSplashAd.LoadSplashAd(adUnit, new SplashAdListener(hasKaip), timeout);
    }

    /**视频参数设置*/
    private AndroidJavaObject getFullVideoOrFeedTTVideoOption(bool useExpress2IfCanForGDT, bool muted)
    {
        // Same lazy manager lookup as getAdmobNativeAdOptions. The two flags are passed to the
        // Java call in this order.
        if (mAdManager == null)
        {
            mAdManager = ABUAdSDK.GetAdManager();
        }
        return mAdManager.Call<AndroidJavaObject>("getTTVideoOption", new object[] { useExpress2IfCanForGDT, muted });
    }

    /**
     * 设置rewardAd
     *
     * @return
     */
    private AndroidJavaObject getRewardVideoTTVideoOption()
    {
        // Same lazy lookup, then fetches the rewarded-video video options from Java.
        if (mAdManager == null)
        {
            mAdManager = ABUAdSDK.GetAdManager();
        }
        return mAdManager.Call<AndroidJavaObject>("getRewardTTVideoOption");
    }

    /// <summary>
    /// Reports banner clicks and shows over UdpMgr. It holds the caller's Action but never runs it.
    /// </summary>
    private class BannerAdInteractionCallback : ABUBannerAdInteractionCallback
    {
        private Action callBack;
        private GGS gg;
        public BannerAdInteractionCallback(Action callBack, GGS gg) : base()
        {
            this.callBack = callBack;
            this.gg = gg;
        }
        /// <summary>
        /// Platform type recorded in OnAdShow. A click that arrives before any show reports the
        /// enum's default value.
        /// </summary>
        private ABUAdnType adnType;

        public void OnAdClicked()
        {
            Debug.Log("<Unity Log>...BannerAd OnAdClicked");
            ToastManager.Instance.ShowToast("BannerAd OnAdClicked");
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.click, adnType);
        }
        public void OnAdShow()
        {
            Debug.Log("<Unity Log>...BannerAd OnAdShow");
            ToastManager.Instance.ShowToast("BannerAd OnAdShow");

            // The eCPM and rit ID are only logged. The platform type is kept so that later clicks
            // report the same network.
            String EcpmStr = ABUBannerAd.GetPreEcpm();
            String BannerAdRitID = ABUBannerAd.GetAdNetworkRitId();
            adnType = ABUBannerAd.GetAdNetworkPlaformId();
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.show, adnType);
            Debug.Log("<Unity Log>...Best BannerAd adnType:" + adnType + ", ecpm:" + EcpmStr + ",  ritID:" + BannerAdRitID);
        }
        public void OnAdDismiss()
        {
            Debug.Log("<Unity Log>...BannerAd OnAdDismiss");
            ToastManager.Instance.ShowToast("BannerAd OnAdDismiss");
        }
    }

    /// <summary>
    /// Banner load callback. It only logs and shows toasts and changes no slot state.
    /// </summary>
    private class BannerAdCallback : ABUBannerAdCallback
    {
        public void OnError(int code, String message)
        {
            String errorMsg = "OnError-- code : " + code + "--message : " + message;
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
        }

        public void OnBannerAdLoad(ABUBannerAd ad)
        {
            Debug.Log("<Unity Log>...OnBannerAdLoad");
            ToastManager.Instance.ShowToast("OnBannerAdLoad");
        }

        public void OnWaterfallRitFillFail(String fillFailMessageInfo)
        {
            Debug.Log("<Unity Log>...fillFailMessageInfo:" + fillFailMessageInfo);
        }
    }


    //插屏回调
    class InterstitialAdInteractionCallback : ABUInterstitialAdInteractionCallback
    {
        /// <summary>
        /// Interstitial interaction callback. It clears the slot flags when the ad shows so the
        /// poll can preload the next one, and it runs the caller's Action at show time rather than
        /// at dismiss.
        /// </summary>
        private Action callBack;
        private GGS gg;
        public InterstitialAdInteractionCallback(Action callBack, GGS gg) : base()
        {
            this.callBack = callBack;
            this.gg = gg;
        }
        /// <summary>
        /// Set in OnAdShow and reused by OnAdClicked, so click reports name the network that showed
        /// the ad.
        /// </summary>
        private ABUAdnType adnType;

        public void OnAdClicked()
        {
            Debug.Log("<Unity Log>...InterstitialAd click");
            ToastManager.Instance.ShowToast("InterstitialAd click");
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.click, adnType);
        }
        public void OnAdShow()
        {
            Debug.Log("<Unity Log>...InterstitialAd OnAdShow");
            ToastManager.Instance.ShowToast("InterstitialAd OnAdShow");

            // The flags are cleared before the Action runs. Any reload the Action triggers then
            // sees the slot as free.
            gg.LoadSuccess = gg.isLoading = false;
            callBack?.Invoke();

            String EcpmStr = ABUInterstitialAd.GetPreEcpm();
            String InterstitialAdRitID = ABUInterstitialAd.GetAdNetworkRitId();
            adnType = ABUInterstitialAd.GetAdNetworkPlaformId();
            // HasCPGG stays true until OnAdDismiss, OnWaterfallRitFillFail or OnAdShowFailed sets
            // it back to false.
            GGMgr.HasCPGG = true;
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.show, adnType);
            Debug.Log("<Unity Log>...Best InterstitialAd adnType:" + adnType + ", ecpm:" + EcpmStr + ",  ritID:" + InterstitialAdRitID);
        }
        public void OnAdDismiss()
        {
            Debug.Log("<Unity Log>...InterstitialAd OnAdDismiss");
            ToastManager.Instance.ShowToast("InterstitialAd OnAdDismiss");
            gg.LoadSuccess = gg.isLoading = false;
            GGMgr.HasCPGG = false;
        }

        public void OnWaterfallRitFillFail(String fillFailMessageInfo)
        {
            GGMgr.HasCPGG = false;
            Debug.Log("<Unity Log>...fillFailMessageInfo:" + fillFailMessageInfo);
            gg.LoadSuccess = gg.isLoading = false;
        }
        public void OnAdShowFailed(int errcode, String errorMsg)
        {
            GGMgr.HasCPGG = false;
            Debug.Log($"<Unity Log>...OnAdShowFailed Errcode:{errcode}, errMsg:{errorMsg}");
        }
    }

    //激励视频
    class RewardAdInteractionListener : ABURewardAdInteractionCallback
    {
        /// <summary>
        /// Rewarded-video interaction callback. It gives the reward only when OnRewardVerify passes
        /// true, and it closes the wait screen that ShowADS opened on show, render failure, video
        /// error or show failure.
        /// </summary>
        private Action callBack;
        private GGS gg;
        public RewardAdInteractionListener(Action callBack, GGS gg) : base()
        {
            this.callBack = callBack;
            this.gg = gg;
        }
        private ABUAdnType adnType;
        public void OnAdShow()
        {
            Debug.Log("<Unity Log>...expressRewardAd show");
            ToastManager.Instance.ShowToast("expressRewardAd show");
            // The slot is already cleared by ShowADS after the show call. This clears it again in
            // case a load started in between.
            gg.isLoading = gg.LoadSuccess = false;
            String EcpmStr = ABURewardVideoAd.GetPreEcpm();
            String RewardAdRitID = ABURewardVideoAd.GetAdNetworkRitId();
            adnType = ABURewardVideoAd.GetAdNetworkPlaformId();
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.show, adnType);

            UIggWait.Close();
            Debug.Log("<Unity Log>...Best RewardVideoAd adnType:" + adnType + ", ecpm:" + EcpmStr + ",  ritID:" + RewardAdRitID);
        }
        /// <summary>
        /// A render failure closes the wait screen and tells the player to retry. It starts no
        /// CanQuanPing, so IsOnReward1second is not cleared on this path.
        /// </summary>
        public void OnViewRenderFail(int code, String message)
        {
            String errorMsg = "code : " + code + "--message = " + message;
            ByteDance.Union.Log.D("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            SingBase<TipsMgr>.Instance.ShowTip("视频播放失败,请等待后重试", 2f, 90f);
            Debug.LogError("CCED激励视频播放失败,请等待后重试");
            UIggWait.Close();
        }

        /// <summary>
        /// Only tells the player. The Action is not run, so no reward is given.
        /// </summary>
        public void OnRewardVerifyFail()
        {
            ToastManager.Instance.ShowToast("OnRewardVerifyFail");
            Debug.Log("<Unity Log>...OnRewardVerifyFail");
            SingBase<TipsMgr>.Instance.ShowTip("奖励领取失败,请保证网络通畅", 2f, 90f);
            Debug.LogError("CCED激励奖励领取失败,请保证网络通畅");
        }
        public void OnAdVideoBarClick()
        {
            Debug.Log("<Unity Log>...expressRewardAd bar click");
            ToastManager.Instance.ShowToast("expressRewardAd bar click");
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.click, adnType);
            Debug.LogError("CCED激励expressRewardAd bar click");
        }

        /// <summary>
        /// On close the slot is freed and CanQuanPing clears IsOnReward1second two seconds later.
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("<Unity Log>...expressRewardAd close");
            ToastManager.Instance.ShowToast("expressRewardAd close");
            Debug.LogError("CCED激励OnAdClose");
            gg.isLoading = gg.LoadSuccess = false;
            SingBase<GGMgr>.Instance.StartCoroutine(SingBase<GGMgr>.Instance.CanQuanPing());
        }
        public void OnVideoComplete()
        {
            Debug.Log("<Unity Log>...expressRewardAd complete");
            ToastManager.Instance.ShowToast("expressRewardAd complete");
        }

        public void OnVideoError(int errCode, String errMsg)
        {
            String errorMsg = " < Unity Log > ...play error code:" + errCode + ",errMsg:" + errMsg;
            Debug.LogError(errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            SingBase<TipsMgr>.Instance.ShowTip("视频播放错误,请等待后重试", 2f, 90f);
            Debug.LogError("CCED激励视频播放错误,请等待后重试");
            UIggWait.Close();
        }

        /// <summary>
        /// The only place the rewarded video's Action runs, and only when verification passes. A
        /// false value gives no reward and no extra message.
        /// </summary>
        public void OnRewardVerify(bool rewardVerify)
        {
            String aa = "verify:" + rewardVerify;
            Debug.Log("<Unity Log>..." + aa);
            ToastManager.Instance.ShowToast(aa);
            if (rewardVerify)
            {
                Debug.LogError("CCED激励领奖成功");
                callBack?.Invoke();
                UIZumaMainView.Instance.CqgShow();
            }
        }

        public void OnSkippedVideo()
        {
            String message = "expressrewardAd OnSkippedVideo for Android";
            Debug.Log("<Unity Log>..." + message);
            ToastManager.Instance.ShowToast(message);
            Debug.LogError("CCED激励OnSkippedVideo");
        }

        /// <summary>
        /// A fill failure only starts the two-second reset. It does not touch the slot flags or
        /// close the wait screen.
        /// </summary>
        public void OnWaterfallRitFillFail(String fillFailMessageInfo)
        {
            Debug.Log("<Unity Log>...fillFailMessageInfo:" + fillFailMessageInfo);
            Debug.LogError("CCED激励播放失败 +" + fillFailMessageInfo);
            SingBase<GGMgr>.Instance.StartCoroutine(SingBase<GGMgr>.Instance.CanQuanPing());
        }

        /// <summary>
        /// Closes the wait screen and starts the same two-second reset of IsOnReward1second as
        /// OnAdClose.
        /// </summary>
        public void OnAdShowFailed(int errcode, String errorMsg)
        {
            Debug.Log($"<Unity Log>...OnAdShowFailed Errcode:{errcode}, errMsg:{errorMsg}");
            UIggWait.Close();
            SingBase<GGMgr>.Instance.StartCoroutine(SingBase<GGMgr>.Instance.CanQuanPing());
        }
    }



    //原生表达
    class FeedAdListener : ABUFeedAdListener
    {
        /// <summary>
        /// Native load callback. A successful load stores the ad in myNativeAd01 on the singleton,
        /// where ShowADS reads it.
        /// </summary>
        private GGS gg;
        public FeedAdListener(GGS gg) : base() 
        {
            this.gg = gg; 
        }
        public void OnError(int code, String message)
        {
            String errorMsg = "NativeAd OnError-- code : " + code + "--message : " + message;
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            gg.LoadSuccess = false; gg.isLoading = false;
        }

        public void OnFeedAdLoad(AndroidJavaObject list, List<ABUNativeAd> nativeAds)
        {
            String aa = "NativeAd onSuccess : ";
            Debug.LogError("<Unity Log>..." + aa);
            ToastManager.Instance.ShowToast(aa);
            // The size comes from the Java list. The first entry of nativeAds is then read on the
            // assumption that it has one whenever the Java list is not empty.
            int size = list.Call<int>("size");
            Debug.Log("OnFeedAdLoad size " + size);


            // An empty result counts as a failure: the slot is freed, so the poll tries again on
            // its next free tick.
            if (size > 0)
            {
                gg.LoadSuccess = true;
                gg.isLoading = false;
                SingBase<GGMgr>.Instance.myNativeAd01 = nativeAds[0];
            }
            else
            {
                gg.LoadSuccess = false; gg.isLoading = false;
            }
        }

        public void OnWaterfallRitFillFail(String fillFailMessageInfo)
        {
            Debug.Log("<Unity Log>...fillFailMessageInfo:" + fillFailMessageInfo);
        }
    }

    /// <summary>
    /// Native interaction callback. It runs the caller's Action when rendering succeeds and clears
    /// myNativeAd01 on show or dismiss, so the same ad is never shown twice.
    /// </summary>
    class NativeAdInteractionCallback : ABUNativeAdInteractionCallback
    {
        private Action action;
        GGS gg;
        public NativeAdInteractionCallback(Action action, GGS gg) : base()
        {
            this.action = action;
            this.gg = gg;
        }
        public void OnAdClicked(int index)
        {
            String errorMsg = "OnAdClicked";
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
        }

        public void OnAdShow(int index)
        {
            String errorMsg = "OnAdShow";
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            // Clearing the ad makes ShowADS refuse native ads until FeedAdListener stores a fresh
            // one.
            SingBase<GGMgr>.Instance.myNativeAd01 = null;
            
            gg.isLoading = gg.LoadSuccess = false;
        }

        public void OnAdDismiss(int index)
        {
            String errorMsg = "OnAdDismiss";
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            SingBase<GGMgr>.Instance.myNativeAd01 = null;
            gg.isLoading = gg.LoadSuccess = false;
        }
        public void OnRenderFail(string msg, int code)
        {
            // A render failure neither runs the Action nor clears the stored ad.
            String errorMsg = "OnRenderFail";
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
        }
        public void OnRenderSuccess(float width, float height)
        {
            String errorMsg = "OnRenderSuccess";
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            action?.Invoke();
        }
    }

    #region 开屏广告
    /// <summary>
    /// Splash load callback. Every outcome sets kaipinLoad, and a successful load shows the splash
    /// at once.
    /// </summary>
    class SplashAdListener : ABUSplashAdListener
    {
        GGS hasKaip = null;
        public SplashAdListener(GGS hasKaip)
        {
            this.hasKaip = hasKaip;
        }
        public void OnError(int code, String message)
        {
            String errorMsg = "OnError-- code : " + code + "--message : " + message;
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            kaipinLoad = true;
        }
        public void OnSplashAdLoad(ABUSplashAd ad)
        {
            kaipinLoad = true;
            Debug.Log("<Unity Log>...OnSplashAdLoad");
            // Passes the slot on so that the show callback can report its name and code.
            ABUSplashAd.ShowSplashAd(new ABUSplashAdShowCallback(hasKaip));
        }
        public void OnAdLoadTimeout()
        {
            kaipinLoad = true;
            Debug.Log("<Unity Log>...OnAdLoadTimeout");
            ToastManager.Instance.ShowToast("OnAdLoadTimeout");
        }
    }


    /// <summary>
    /// Reports the splash ad's shows and clicks over UdpMgr. Its other events are accepted and
    /// ignored.
    /// </summary>
    public sealed class ABUSplashAdShowCallback : ABUSplashAdInteractionListener
    {
        GGS hasKaip = null;
        public ABUSplashAdShowCallback(GGS hasKaip)
        {
            this.hasKaip = hasKaip;
        }
        /// <summary>
        /// Filled in OnAdShow. A click before a show reports the enum's default.
        /// </summary>
        private ABUAdnType adnType;

        public void OnAdClicked(int index)
        {
            UdpMgr._ins?.SocketSend(hasKaip.ggName, hasKaip.adID, Ad_action_type.click, adnType);
        }

        public void OnAdClose()
        {
        }

        public void OnAdShow(int index)
        {
            //计费统计
            adnType = ABUSplashAd.GetAdNetworkPlaformId();
            
            UdpMgr._ins?.SocketSend(hasKaip.ggName,hasKaip.adID, Ad_action_type.show, adnType);
        }

        public void OnAdShowFailed(int errcode, String errorMsg)
        {

        }

        public void OnAdSkip()
        {

        }

        public void OnAdTimeOver()
        {

        }

        public void OnWaterfallRitFillFail(String fillFailMessageInfo)
        {

        }
    }
    #endregion




    //插屏广告回调
    class InterstitialAdCallback : ABUInterstitialAdCallback
    {
        /// <summary>
        /// Interstitial load callback. It marks the slot ready on load and frees it on error, which
        /// the poll and ShowADS rely on.
        /// </summary>
        GGS gg;
        public InterstitialAdCallback(GGS gg)
        {
            this.gg = gg;
        }
        public void OnError(int code, String message)
        {
            String errorMsg = "OnError-- code : " + code + "--message : " + message;
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            gg.isLoading = gg.LoadSuccess = false;
        }

        public void OnInterstitialAdLoad(object ad)
        {
            Debug.Log("<Unity Log>...OnInterstitialAdLoad");
            ToastManager.Instance.ShowToast("OnInterstitialAdLoad");
            gg.isLoading = false;
            gg.LoadSuccess = true;
        }
    }

    //视频广告
    class RewardVideoAdListener : ABURewardVideoAdCallback
    {
        /// <summary>
        /// Rewarded-video load callback. Only OnRewardVideoAdCached marks the slot ready. Until
        /// then isLoading stays true and the poll's timeout keeps running.
        /// </summary>
        GGS gg;
        public RewardVideoAdListener(GGS gg)
        {
            this.gg = gg;
        }
        public void OnError(int code, String message)
        {
            String errorMsg = "OnRewardVideoAdLoadError-- code : " + code + "--message : " + message;
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            gg.LoadSuccess = false;
            gg.isLoading = false;
        }

        /// <summary>
        /// The ad has loaded but is not cached yet, so the slot is left as loading.
        /// </summary>
        public void OnRewardVideoAdLoad(object ad)
        {
            ToastManager.Instance.ShowToast("OnRewardVideoAdLoad");
            Debug.Log("<Unity Log>...OnRewardVideoAdLoad");
        }

        /// <summary>
        /// Caching completes the load: the slot is ready and no longer loading, so the poll may
        /// start the next JL_QP slot.
        /// </summary>
        public void OnRewardVideoAdCached()
        {
            Debug.Log("<Unity Log>...OnRewardVideoCached");
            ToastManager.Instance.ShowToast("OnRewardVideoCached");
            gg.LoadSuccess = true;
            gg.isLoading = false;
        }
    }

    //全屏广告2
    class FullScreenVideoAdCallback : ABUFullScreenVideoAdCallback
    {
        /// <summary>
        /// Full-screen video load callback. Like the rewarded one, it marks the slot ready only
        /// when the video is cached.
        /// </summary>
        GGS gg;
        public FullScreenVideoAdCallback(GGS gg)
        {
            this.gg = gg;
        }
        public void OnError(int code, String message)
        {
            String errorMsg = "OnFullScreenError-- code : " + code + "--message : " + message;
            Debug.LogError("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            gg.LoadSuccess = false;
            gg.isLoading = false;
        }

        public void OnFullScreenVideoAdLoad(object ad)
        {
            ToastManager.Instance.ShowToast("OnFullScreenVideoAdLoad");
            Debug.Log("<Unity Log>...OnFullScreenVideoAdLoad");
        }

        /// <summary>
        /// Marks the slot ready. ShowADS itself checks isReady() with the SDK, so this flag mainly
        /// gates the poll.
        /// </summary>
        public void OnFullScreenVideoAdCached()
        {
            Debug.Log("<Unity Log>...OnFullScreenVideoAdCached");
            ToastManager.Instance.ShowToast("OnFullScreenVideoAdCached");
            gg.LoadSuccess = true;
            gg.isLoading = false;
        }
    }

    //全屏广告1
    class FullScreenVideoAdInteractionCallback : ABUFullScreenVideoAdInteractionCallback
    {
        /// <summary>
        /// Full-screen interaction callback. It frees the slot on show, and it runs the caller's
        /// Action on close whether or not the video was skipped.
        /// </summary>
        private Action action;
        GGS gg;
        private ABUAdnType adnType;
        public FullScreenVideoAdInteractionCallback(Action action, GGS gg)
        {
            this.action = action;
            this.gg = gg;
        }

        public void OnViewRenderFail(int code, String message)
        {
            String errorMsg = "code : " + code + "--message = " + message;
            ByteDance.Union.Log.D("<Unity Log>..." + errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            Debug.LogError("全屏广告OnViewRenderFail " + message);
        }

        /// <summary>
        /// Records the platform type for later click reports and frees the slot so that the next
        /// full-screen ad can preload.
        /// </summary>
        public void OnAdShow()
        {
            Debug.Log("<Unity Log>...FullScreenVideoAd show");
            ToastManager.Instance.ShowToast("FullScreenVideoAd show");
            gg.LoadSuccess = false;
            gg.isLoading = false;
            String EcpmStr = ABUFullScreenVideoAd.GetPreEcpm();
            String FullScreenAdRitID = ABUFullScreenVideoAd.GetAdNetworkRitId();
            adnType = ABUFullScreenVideoAd.GetAdNetworkPlaformId();
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.show, adnType);
            Debug.Log("<Unity Log>...Best FullScreenVideoAd adnType:" + adnType + ", ecpm:" + EcpmStr + ",  ritID:" + FullScreenAdRitID);
        }
        public void OnAdVideoBarClick()
        {
            Debug.LogError("全屏广告OnAdVideoBarClick ");
            Debug.Log("<Unity Log>...FullScreenVideoAd bar click");
            ToastManager.Instance.ShowToast("FullScreenVideoAd bar click");
            UdpMgr._ins?.SocketSend(gg.ggName, gg.adID, Ad_action_type.click, adnType);
        }
        /// <summary>
        /// The Action runs only here. A full-screen ad that errors out and never closes gives the
        /// caller no callback.
        /// </summary>
        public void OnAdClose()
        {
            Debug.Log("<Unity Log>...FullScreenVideoAd close");
            ToastManager.Instance.ShowToast("FullScreenVideoAd close");
            gg.LoadSuccess = false;
            gg.isLoading = false;
            action?.Invoke();
        }
        public void OnVideoComplete()
        {
            Debug.Log("<Unity Log>...FullScreenVideoAd complete");
            ToastManager.Instance.ShowToast("FullScreenVideoAd complete");
        }

        /// <summary>
        /// A playback error frees the slot but does not run the Action.
        /// </summary>
        public void OnVideoError(int errCode, String errMsg)
        {
            String errorMsg = " < Unity Log > ...play error code:" + errCode + ",errMsg:" + errMsg;
            Debug.LogError(errorMsg);
            ToastManager.Instance.ShowToast(errorMsg);
            gg.LoadSuccess = false;
            gg.isLoading = false;
            Debug.LogError("全屏广告OnVideoError " + errMsg);
        }

        public void OnSkippedVideo()
        {
            String message = "FullScreenVideoAd OnSkippedVideo for Android";
            Debug.Log(" <Unity Log> ..." + message);
            ToastManager.Instance.ShowToast(message);
            Debug.LogError("全屏广告OnSkippedVideo " + message);
        }
        /// <summary>
        /// A fill failure frees the slot so the poll can try again.
        /// </summary>
        public void OnWaterfallRitFillFail(String fillFailMessageInfo)
        {
            Debug.Log("<Unity Log>...fillFailMessageInfo:" + fillFailMessageInfo);
            gg.LoadSuccess = false;
            gg.isLoading = false;
            Debug.LogError("全屏广告OnWaterfallRitFillFail " + fillFailMessageInfo);
        }
        public void OnAdShowFailed(int errcode, String errorMsg)
        {
            Debug.Log($"<Unity Log>...OnAdShowFailed Errcode:{errcode}, errMsg:{errorMsg}");
        }
    }
}

// Stand-in for the ad SDK: ByteDance's Pangle ABU mediation Unity plugin (ByteDance.Union). No ad is ever served:
// an ad unit "loads" half a second of game time after its load call (a hidden runner MonoBehaviour on the player
// loop counts the time) and calls its load callbacks; Show calls the show callback, then rewarded video verifies
// its reward (true) and closes, interstitial and full-screen ads close, and the splash ad closes, each after a
// short delay; a native (feed) ad renders and shows on request. Every callback runs on the main thread.
// With the setting UNITY_AD_CLICK=1 the stand-in "user" also taps each ad right after it shows.
// Not the real SDK.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public enum ABUAdnType { ABUAdnPangle = 1, ABUAdnGDT, ABUAdnBaidu, ABUAdnKs }

    public enum ABURitSceneType { BURitSceneType_custom, ABURitSceneType_game_finish_rewards }

    public static class ABUConstantHelper
    {
        public const string ABUShowExtroInfoKeySceneType = "scene type";
        public const string ABUShowExtroInfoKeySceneDescription = "scene description";
    }

    public static class Log
    {
        public static void D(string message) => Debug.Log(message);
    }

    public static class ABUAdSDK
    {
        public static AndroidJavaObject GetAdManager() => new AndroidJavaObject("StandInAdManager");
    }

    public sealed class ABUAdUnit
    {
        public string CodeId { get; private set; }

        public sealed class Builder
        {
            readonly ABUAdUnit unit = new ABUAdUnit();
            public Builder SetCodeId(string codeId) { unit.CodeId = codeId; return this; }
            /// <summary>
            /// Only SetCodeId is kept; this and every later setter return the builder unchanged, so
            /// sizes, express options, reward name and amount, user id and media extra, which the
            /// SDK sends with its ad request, have no effect here.
            /// </summary>
            public Builder SetImageAcceptedSize(int width, int height) => this;
            public Builder SetExpressViewAcceptedSize(float width, float height) => this;
            public Builder SetExpressIfCan(bool express) => this;
            public Builder SetUseExpress2IfCanForGDT(bool use) => this;
            public Builder SetTTVideoOption(AndroidJavaObject option) => this;
            public Builder SetAdmobNativeAdOptions(AndroidJavaObject options) => this;
            public Builder SetAdCount(int count) => this;
            public Builder SetRewardName(string name) => this;
            public Builder SetRewardAmount(int amount) => this;
            public Builder SetUserID(string userId) => this;
            public Builder SetMediaExtra(string extra) => this;
            public ABUAdUnit Build() => unit;
        }
    }

    public interface ABUSplashAdListener
    {
        void OnError(int code, string message);
        void OnSplashAdLoad(ABUSplashAd ad);
        void OnAdLoadTimeout();
    }

    public interface ABUSplashAdInteractionListener
    {
        void OnAdClicked(int index);
        void OnAdClose();
        void OnAdShow(int index);
        void OnAdShowFailed(int errcode, string errorMsg);
        void OnAdSkip();
        void OnAdTimeOver();
        void OnWaterfallRitFillFail(string fillFailMessageInfo);
    }

    public interface ABUInterstitialAdCallback
    {
        void OnError(int code, string message);
        void OnInterstitialAdLoad(object ad);
    }

    public interface ABUInterstitialAdInteractionCallback
    {
        void OnAdClicked();
        void OnAdShow();
        void OnAdDismiss();
        void OnWaterfallRitFillFail(string fillFailMessageInfo);
        void OnAdShowFailed(int errcode, string errorMsg);
    }

    public interface ABURewardVideoAdCallback
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(object ad);
        void OnRewardVideoAdCached();
    }

    public interface ABURewardAdInteractionCallback
    {
        void OnAdShow();
        void OnViewRenderFail(int code, string message);
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError(int errCode, string errMsg);
        void OnRewardVerify(bool rewardVerify);
        void OnRewardVerifyFail();
        void OnSkippedVideo();
        void OnWaterfallRitFillFail(string fillFailMessageInfo);
        void OnAdShowFailed(int errcode, string errorMsg);
    }

    public interface ABUFullScreenVideoAdCallback
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(object ad);
        void OnFullScreenVideoAdCached();
    }

    public interface ABUFullScreenVideoAdInteractionCallback
    {
        void OnViewRenderFail(int code, string message);
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError(int errCode, string errMsg);
        void OnSkippedVideo();
        void OnWaterfallRitFillFail(string fillFailMessageInfo);
        void OnAdShowFailed(int errcode, string errorMsg);
    }

    public interface ABUFeedAdListener
    {
        void OnError(int code, string message);
        void OnFeedAdLoad(AndroidJavaObject list, List<ABUNativeAd> nativeAds);
        void OnWaterfallRitFillFail(string fillFailMessageInfo);
    }

    public interface ABUNativeAdInteractionCallback
    {
        void OnAdClicked(int index);
        void OnAdShow(int index);
        void OnAdDismiss(int index);
        void OnRenderFail(string msg, int code);
        void OnRenderSuccess(float width, float height);
    }

    public interface ABUBannerAdCallback
    {
        void OnError(int code, string message);
        void OnBannerAdLoad(ABUBannerAd ad);
        void OnWaterfallRitFillFail(string fillFailMessageInfo);
    }

    public interface ABUBannerAdInteractionCallback
    {
        void OnAdClicked();
        void OnAdShow();
        void OnAdDismiss();
    }

    public sealed class ABUSplashAd
    {
        static ABUAdUnit s_Loaded;
        /// <summary>
        /// timeOut is ignored and the load always succeeds, as for every ad kind in this stub:
        /// OnError and OnAdLoadTimeout are never called, so a caller's failure paths do not run,
        /// while the SDK reports failed loads through them.
        /// </summary>
        public static void LoadSplashAd(ABUAdUnit adUnit, ABUSplashAdListener listener, int timeOut)
            => AdRunner.Load("splash", adUnit, () => { s_Loaded = adUnit; listener.OnSplashAdLoad(new ABUSplashAd()); });
        public static void ShowSplashAd(ABUSplashAdInteractionListener listener)
        {
            AdRunner.Shown = s_Loaded;
            AdRunner.Show("splash", () => listener.OnAdShow(0), () => { listener.OnAdTimeOver(); listener.OnAdClose(); }, () => listener.OnAdClicked(0));
        }
        /// <summary>
        /// This is always Pangle here, whatever unit was loaded; in the mediation SDK it reports
        /// the network that filled the ad.
        /// </summary>
        public static ABUAdnType GetAdNetworkPlaformId() => ABUAdnType.ABUAdnPangle;
    }

    public sealed class ABUInterstitialAd
    {
        static ABUAdUnit s_Ready;
        public static void LoadInterstitialAd(ABUAdUnit adUnit, ABUInterstitialAdCallback callback)
            => AdRunner.Load("interstitial", adUnit, () => { s_Ready = adUnit; callback.OnInterstitialAdLoad(new ABUInterstitialAd()); });
        public static bool isReady() => s_Ready != null;
        public static void ShowInteractionAd(ABUInterstitialAdInteractionCallback callback)
        {
            if (s_Ready == null) { callback.OnAdShowFailed(-1, "ad not ready"); return; }
            AdRunner.Shown = s_Ready; s_Ready = null;
            AdRunner.Show("interstitial", callback.OnAdShow, callback.OnAdDismiss, callback.OnAdClicked);
        }
        /// <summary>
        /// The eCPM is the fixed string "0" here, where the SDK reports the price of the loaded ad;
        /// GetAdNetworkRitId gives the code id of the last unit shown.
        /// </summary>
        public static string GetPreEcpm() => AdRunner.Ecpm;
        public static string GetAdNetworkRitId() => AdRunner.Shown?.CodeId;
        public static ABUAdnType GetAdNetworkPlaformId() => ABUAdnType.ABUAdnPangle;
    }

    public sealed class ABURewardVideoAd
    {
        static ABUAdUnit s_Ready;
        public static void LoadRewardVideoAd(ABUAdUnit adUnit, ABURewardVideoAdCallback callback)
            => AdRunner.Load("reward video", adUnit, () => { s_Ready = adUnit; callback.OnRewardVideoAdLoad(new ABURewardVideoAd()); callback.OnRewardVideoAdCached(); });
        public static bool isReady() => s_Ready != null;
        public static void ShowRewardVideoAdWithRitScene(ABURewardAdInteractionCallback callback, Dictionary<string, object> extraInfos)
        {
            if (s_Ready == null) { callback.OnAdShowFailed(-1, "ad not ready"); return; }
            AdRunner.Shown = s_Ready; s_Ready = null;
            // The reward is verified as true on every show, and the skip, video error and
            // verify-fail callbacks never fire; extraInfos is ignored.
            AdRunner.Show("reward video", callback.OnAdShow, () => { callback.OnVideoComplete(); callback.OnRewardVerify(true); callback.OnAdClose(); }, callback.OnAdVideoBarClick);
        }
        public static string GetPreEcpm() => AdRunner.Ecpm;
        public static string GetAdNetworkRitId() => AdRunner.Shown?.CodeId;
        public static ABUAdnType GetAdNetworkPlaformId() => ABUAdnType.ABUAdnPangle;
    }

    public sealed class ABUFullScreenVideoAd
    {
        static ABUAdUnit s_Ready;
        public static void LoadFullScreenVideoAd(ABUAdUnit adUnit, ABUFullScreenVideoAdCallback callback)
            => AdRunner.Load("full-screen video", adUnit, () => { s_Ready = adUnit; callback.OnFullScreenVideoAdLoad(new ABUFullScreenVideoAd()); callback.OnFullScreenVideoAdCached(); });
        public static bool isReady() => s_Ready != null;
        public static void ShowFullVideoAdWithRitScene(ABUFullScreenVideoAdInteractionCallback callback, Dictionary<string, object> extraInfos)
        {
            if (s_Ready == null) { callback.OnAdShowFailed(-1, "ad not ready"); return; }
            AdRunner.Shown = s_Ready; s_Ready = null;
            AdRunner.Show("full-screen video", callback.OnAdShow, () => { callback.OnVideoComplete(); callback.OnAdClose(); }, callback.OnAdVideoBarClick);
        }
        public static string GetPreEcpm() => AdRunner.Ecpm;
        public static string GetAdNetworkRitId() => AdRunner.Shown?.CodeId;
        public static ABUAdnType GetAdNetworkPlaformId() => ABUAdnType.ABUAdnPangle;
    }

    public sealed class ABUNativeAd
    {
        ABUNativeAdInteractionCallback listener;
        ABUAdUnit unit;
        public static void LoadNativeAd(ABUAdUnit adUnit, ABUFeedAdListener listener)
            => AdRunner.Load("native feed", adUnit, () =>
            {
                var ad = new ABUNativeAd { unit = adUnit };
                var list = new AndroidJavaObject("java.util.ArrayList");
                list.Call<bool>("add", ad);
                listener.OnFeedAdLoad(list, new List<ABUNativeAd> { ad });
            });
        public void SetAdInteractionListener(ABUNativeAdInteractionCallback callback) => listener = callback;
        /// <summary>
        /// x and y are ignored and no view is drawn; OnRenderSuccess reports a fixed 900 by 1200
        /// size, and with no close step OnAdDismiss is never called.
        /// </summary>
        public void ShowNativeAd(int index, float x, float y)
        {
            var l = listener;
            AdRunner.Shown = unit;
            AdRunner.Show("native feed", () => { l?.OnRenderSuccess(900, 1200); l?.OnAdShow(index); }, null, () => l?.OnAdClicked(index));
        }
    }

    public sealed class ABUBannerAd
    {
        public static string GetPreEcpm() => AdRunner.Ecpm;
        public static string GetAdNetworkRitId() => AdRunner.Shown?.CodeId;
        public static ABUAdnType GetAdNetworkPlaformId() => ABUAdnType.ABUAdnPangle;
    }

    // The hidden runner that plays the SDK's part on the player loop: timed callbacks in unscaled game time.
    sealed class AdRunner : MonoBehaviour
    {
        const float LoadDelay = 0.5f, ShowTime = 0.5f;
        internal const string Ecpm = "0";
        internal static ABUAdUnit Shown;
        static readonly List<(float due, Action action)> s_Queue = new List<(float, Action)>();
        static AdRunner s_Runner;

        internal static void Load(string kind, ABUAdUnit unit, Action loaded)
        {
            Debug.Log($"ABU stand-in: loading {kind} ad {unit?.CodeId} (no ad is served)");
            After(LoadDelay, loaded);
        }

        internal static void Show(string kind, Action shown, Action closed, Action clicked)
        {
            Debug.Log($"ABU stand-in: showing {kind} ad {Shown?.CodeId} (no ad is served)");
            After(0, shown);
            if (Environment.GetEnvironmentVariable("UNITY_AD_CLICK") == "1") After(0, clicked);
            if (closed != null) After(ShowTime, closed);
        }

        static void After(float seconds, Action action)
        {
            s_Queue.Add((Time.unscaledTime + seconds, action));
            if (s_Runner == null)
            {
                var go = new GameObject("[ABUAdSDK]");
                DontDestroyOnLoad(go);
                s_Runner = go.AddComponent<AdRunner>();
            }
        }

        void Update()
        {
            var now = Time.unscaledTime;
            var due = s_Queue.FindAll(q => q.due <= now);
            s_Queue.RemoveAll(q => q.due <= now);
            foreach (var q in due)
            {
                try { q.action(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        void OnDestroy() => s_Queue.Clear();
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The phone's path (UNITY_PLATFORM=Android): the Java side answers through AndroidCallBack, WeChat
/// sign-in through WxCallBack, and ads come from the ad SDK stand-in through GGMgr.
/// </summary>
public sealed class AndroidTests : IDisposable
{
    /// <summary>
    /// The variable is process-wide, so its old value is kept for Dispose to restore for later
    /// tests.
    /// </summary>
    readonly string platform = Environment.GetEnvironmentVariable("UNITY_PLATFORM");

    public AndroidTests()
    {
        // xUnit builds a new instance per test, so every fact starts on the Android path.
        Environment.SetEnvironmentVariable("UNITY_PLATFORM", "Android");
    }

    public void Dispose() => Environment.SetEnvironmentVariable("UNITY_PLATFORM", platform);

    [Fact]
    public void NewPlayerLogsInWithWeChatAfterTheAgreementTipAndReachesTheZumaHome()
    {
        using var game = new GameFixture();
        game.Until(() => GameFixture.Shown("UIYsxyView(Clone)"));
        game.Do("click okBtn");
        game.Until(() => GameFixture.Shown("UILoadingView(Clone)") && StatesGame.agent_id == "1");

        game.Do("click wxLoginBtn");
        // The first tap with the agreement toggle off shows only the tip and does not log in.
        Assert.Equal("请同意协议", GameFixture.Find<UITipDiologBind>().myText.text);

        // This sets the toggle directly rather than clicking it.
        GameFixture.Find<Toggle>().isOn = true;
        game.Do("click wxLoginBtn");
        game.Until(() => GameFixture.Find<Zuma.UIZumaMainView>() != null && !GameFixture.Shown("UILoadingView(Clone)"));
        Assert.Equal("stand-in-openid", StatesGame.openid);
        Assert.True(GGMgr.kaipinLoad);
    }

    [Fact]
    public void RewardedVideoShowRequestGrantsItsRewardThroughGGMgrAndTheAdSdk()
    {
        using var game = new GameFixture().ToHome();
        var slot = SingBase<GGMgr>.Instance.ggs.Find(x => x.ggName == GGname.激励视频);
        game.Until(() => slot.LoadSuccess);

        bool rewarded = false;
        CMsgDispatcher.DispatchMessage(null, ECustomMessageType.显示广告, GGname.激励视频, (Action)(() => rewarded = true));
        // The reward must arrive later, not during the dispatch, while the one-second guard is
        // still set.
        Assert.True(GGMgr.IsOnReward1second);
        Assert.False(rewarded);
        game.Until(() => rewarded);
        Assert.Equal("900000003", slot.adID);
        game.Until(() => !GGMgr.IsOnReward1second);
    }

    [Fact]
    public void ComingBackFromAnotherAppShowsTheFullScreenAdWhoseShowReachesTheServer()
    {
        // The game sends its ad reports to the port it knows (UdpMgr.ggPoint).
        using var game = new GameFixture(udpPort: 41234).ToHome();
        var slot = SingBase<GGMgr>.Instance.ggs.Find(x => x.ggName == GGname.全屏广告);
        game.Until(() => slot.LoadSuccess);

        game.Do("away 5");
        game.Until(() => game.Server.Reports.Any(r => r.StartsWith("10001,79,close_full_video_ad/csj,900000004,show")));
        // The ad code's debug toasts go to the log, not to the player's tips.
        Assert.DoesNotContain("FullScreenVideoAd", Host.Screen());
    }

    [Fact]
    public void UpdateDownloadShowsItsRisingPercentageAndClosingTheOfferLeadsANewPlayerToThePrivacyDialog()
    {
        using var game = new GameFixture(buildScene: false);
        // One above the game's own version makes the server offer an update, so the scene is built
        // only after this.
        game.Server.State.VersionCode = GameServer.GameState.GameVersionCode + 1;
        Scene.Build();
        game.Until(() => GameFixture.Shown("UIDownAppView(Clone)"));
        var view = GameFixture.Find<UIDownAppViewBind>();

        game.Do("click installBtn2");
        var shown = new List<string>();
        game.Until(() =>
        {
            // This records each distinct label value, so the count shows the percentage rose in
            // steps.
            if (shown.LastOrDefault() != view.text100.text) shown.Add(view.text100.text);
            return view.text100.text == "100.0%";
        });
        // After half a second the label must still read 100.0%.
        game.Do("wait 0.5");
        Assert.Equal("100.0%", view.text100.text);
        Assert.True(shown.Count > 3, string.Join(" ", shown));

        game.Do("click closeBtn");
        game.Until(() => GameFixture.Shown("UIYsxyView(Clone)"));
    }
}

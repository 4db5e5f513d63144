using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Zuma;

/// <summary>Issue 17, red envelopes: each kind is claimed from the server and the header's balance rises.</summary>
public class HongbaoTests
{
    private static UIZumaMainViewBind Header => UIZumaMainView.Instance._bind;

    private static int Balance => int.Parse(Header.hbj_top.text);

    private static bool Open<T>() where T : UIInstance => UIMgr.TryGetInstance<T>() is UIInstance v && v != null && v.IsActive();

    private static GameFixture Home()
    {
        // As in a fresh process: the Zuma guide view of an earlier test is gone (the guide closes it through this).
        UIZumaGuidView.Instance = null;
        var game = new GameFixture().ToHome();
        game.Until(() => ZumaMgr.Instance != null && Header.hbj_top.text == "1200");
        return game;
    }

    /// <summary>After the envelope's own button: the congratulation shows the gain, its button flies the icons and the header refreshes.</summary>
    private static int Collect(GameFixture game)
    {
        int before = Balance;
        game.Until(Open<UIGongXiViem>);
        int gain = int.Parse(UIGongXiViem._ins.GetComponent<UIGongXiViemBind>().hbj.text.TrimStart('x'));
        game.Do("click UIGongXiViem(Clone)/frame/getBtn");
        game.Until(() => Balance == before + gain && Open<UIflyHB_YBViem>());
        Assert.True(gain > 0);
        return gain;
    }

    /// <summary>The home view's one-second timers count real time since the given moment; set it as if that long had passed.</summary>
    private static void Elapse(string timer, int seconds)
    {
        typeof(UIZumaMainView).GetProperty(timer, BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(UIZumaMainView.Instance, DateTime.Now.AddSeconds(-seconds));
    }

    [Fact]
    public void NewPlayerEnvelopeAfterTheGuidesComboThenTeachingLeadsToTheWithdrawal()
    {
        using var game = Home();
        game.Until(() => GameFixture.Shown("Finger2"));
        game.Do("tap 360 640");
        game.Until(Open<UIXsHBDiolog>);
        // The idle animation loops on, not restarted at each of its ends.
        float looped = 0;
        GameFixture.Find<UIXsHBDiologBind>().mySpine.AnimationState.Complete += e => looped = e.TrackTime;
        game.Do("wait 4");
        Assert.True(looped > 2, looped.ToString());
        game.Do("click UIXsHBDiolog(Clone)/getBtn");
        Assert.Equal(3000, Collect(game));
        game.Until(Open<UIteaching>);
        game.Until(() => { game.Do("tap 360 640"); return Open<UIGetMoneyDiolog>(); });
        // The second tap submits the amount that the dialog's data picks, so it waits for that data, as a player would.
        game.Until(() => GameFixture.Find<UIGetMoneyDiologBind>().nowHBJmoneyText.text.EndsWith("元"));
        game.Until(() => { game.Do("tap 360 640"); return UIMgr.TryGetInstance<UIteaching>() == null; });
        game.Until(() => UITipDiolog._ins != null && UITipDiolog._ins.IsActive());
        Assert.Contains("提现申请成功", Host.Screen());
    }

    [Fact]
    public void OnlineEnvelopeOnceCooledDownPaysNormalThenTenfold()
    {
        using var game = Home();
        game.Do("click onlineHBBtn");
        Assert.Contains("红包尚未冷却", Host.Screen());
        foreach (var button in new[] { "norBtn", "UIOnlineHBDiolog(Clone)/getBtn" })
        {
            Elapse("lastTimeOnline", 61);
            game.Until(() => Header.onLineCompete.activeSelf);
            game.Do("click onlineHBBtn");
            game.Until(Open<UIOnlineHBDiolog>);
            game.Do("click " + button);
            Collect(game);
            game.Until(() => !Header.onLineCompete.activeSelf);
        }
    }

    [Fact]
    public void CloudFlyingAndLuckyEnvelopesPay()
    {
        using var game = Home();
        game.Until(() => Header.yun1.gameObject.activeSelf);
        game.Do("click yun1");
        Collect(game);

        Elapse("lastTimeflyHB", 121);
        game.Until(Open<UIFlyHongbaoDiolog>);
        game.Do("click myFlyBtn");
        Collect(game);

        // A combo of three merges once the guide is done opens the lucky envelope.
        UILuckyHBDiolog.Show();
        game.Until(Open<UILuckyHBDiolog>);
        game.Do("click UILuckyHBDiolog(Clone)/getBtn");
        Collect(game);
    }

    [Fact]
    public void A2048ShowsTheSuperEnvelopeWhichPaysAndLeavesTheHeader()
    {
        using var game = Home();
        CMsgDispatcher.DispatchMessage(GameEventMgr._ins, ECustomMessageType.has2048);
        game.Until(() => Open<UISuperHBDiolog>() && Header.supperHB.gameObject.activeSelf);
        game.Do("click UISuperHBDiolog(Clone)/getBtn");
        Collect(game);
        Assert.False(Header.supperHB.gameObject.activeSelf);
    }

    [Fact]
    public void TapToEarnPaysOnTheEighthTapAndFliesEnvelopesToTheHeader()
    {
        using var game = Home();
        for (int i = 0; i < 7; i++) game.Do("click btn4");
        Assert.Equal(1f, Header.btn4Exp.fillAmount);
        game.Do("click btn4");
        game.Until(() => Header.hongbaos.activeSelf);
        game.Until(() => Balance == 1250 && !Header.hongbaos.activeSelf);
    }

    [Fact]
    public void HomeShowsTheServersRedDotsAndTheDownloadedAvatar()
    {
        using var game = Home();
        game.Until(() => Header.qiandaoHD.activeSelf && Header.zhuanpanHD.activeSelf && Header.faceIcon.sprite != null);
        Assert.False(Header.questHD.activeSelf);
        Assert.False(Header.cqgHD.activeSelf);
        Assert.Equal(1, Header.faceIcon.sprite.texture.width);
    }
}

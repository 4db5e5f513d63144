/*
 * Checks the game's start flow end to end: a new player accepts privacy, ticks the agreement and
 * logs in to the Zuma home showing the server's balance, and a login that fails while the server
 * is down recovers through the tip dialog's retry once a server listens again.
 */
using System.IO;
using GameServer;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void NewPlayerAcceptsPrivacyLogsInAndReachesTheZumaHomeWithTheServersBalance()
    {
        using var game = new GameFixture();
        // Tips asked for before the tip prefab has loaded are passed over, and the tips still load.
        SingBase<TipsMgr>.Instance.ShowTip("x");
        SingBase<TipsMgr>.Instance.ShowTip("x");
        game.ToHome();

        var home = GameFixture.Find<Zuma.UIZumaMainViewBind>();
        Assert.True(home.gameObject.activeInHierarchy);
        // The header is filled from the server's answer, so it is waited for rather than read at
        // once.
        game.Until(() => home.hbj_top.text == game.Server.State.Gold.ToString());
        Assert.Equal("1200", home.hbj_top.text);
    }

    [Fact]
    public void LoginThatCannotReachTheServerOffersARetryThatLogsInOnceTheServerIsBack()
    {
        // Cleared so the wait for the privacy texts below sees this run's fetch, not a value left
        // by an earlier test.
        StatesGame.privacy = null;
        using var game = new GameFixture();
        game.Until(() => GameFixture.Shown("UIYsxyView(Clone)"));
        game.Do("click okBtn");
        game.Until(() => GameFixture.Shown("UILoadingView(Clone)"));
        GameFixture.Find<Toggle>().isOn = true;
        // Only the login is to fail: the privacy texts the dialog asked for have arrived.
        game.Until(() => StatesGame.privacy != null);
        // Kept so the restarted server listens where the fixture's URL map still points.
        int port = game.Server.Port;
        game.Server.Dispose();

        game.Do("click wxLoginBtn");
        game.Until(() => UITipDiolog._ins != null && UITipDiolog._ins.IsActive() && GameFixture.Find<UITipDiologBind>().myText.text == "账号登录异常,请重试");

        using var back = Server.Start(port, 0, log: TextWriter.Null);
        game.Do("click UITipDiolog(Clone)/frame/okBtn");
        game.Until(() => GameFixture.Find<Zuma.UIZumaMainView>() != null && !GameFixture.Shown("UILoadingView(Clone)"));
    }
}
